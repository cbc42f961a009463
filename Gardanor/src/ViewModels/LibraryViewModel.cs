/*
 * Drives the WPF library dialog of a Revit add-in: it builds a folder tree from S3 keys, shows
 * preview images of the families in the chosen folder, and loads one or several of them into the
 * open document through downloaded .rfa files. Choosing a tree node, typing a search term or
 * ticking select-all runs through property setters into LoadFamilyItems, SearchFamilyItems and
 * SelectAllFamilyItems, which keep FamilyItems, FilteredFamilyItems and the selection count in
 * step. Two further commands copy cable tray types or mounting-system family types from a local
 * template project, refreshed from S3 by version, and then prompt the user to place them. Each
 * long-running command shows a LoadingWindow on its own STA thread and closes it through that
 * thread's dispatcher on every exit path. Initialize fills the option lists and commands before it
 * opens the dialog modally.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Gardanor.Commands;
using Gardanor.Model;
using Gardanor.Model.Login;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CopyPasteOptions = Autodesk.Revit.DB.CopyPasteOptions;
using File = System.IO.File;
using Thread = System.Threading.Thread;

namespace Gardanor.ViewModels
{
    /// <summary>
    /// Doc, UiApp and _awsS3Service are inherited from BaseViewModel and shared by all the commands
    /// below.
    /// </summary>
    public class LibraryViewModel : BaseViewModel
    {
        /// <summary>
        /// Created lazily by the View getter, so the window exists only once something reads View.
        /// </summary>
        private Library _view;
        /// <summary>
        /// _familyItems holds every item of the selected folder, while _filteredFamilyItems holds
        /// the subset that matches the search; the view, select-all and the selection count all
        /// work on the filtered one.
        /// </summary>
        private ObservableCollection<FamilyItem> _familyItems;
        private int _columns;
        private object _selectedItem;
        private ObservableCollection<FamilyItem> _filteredFamilyItems;
        private string _searchFamilyInput;
        private bool _isCheckedSelectAll;
        private bool _showLoadAllSelectedItemsButton;
        private int _selectedItemsCount;
        private ObservableCollection<string> _systemNames;
        private string _selectedSystemNames;
        private ObservableCollection<string> _subtypeName;
        private string _selectedSubtypeName;
        private ObservableCollection<string> _mountingSystemNames;
        private string _selectedMountingSystemName;
        private ObservableCollection<string> _mountingSystemSubTypeNames;
        private string _selectedMountingSystemSubTypeName;
        private ObservableCollection<string> _mountingSystemFamilySymbolNames;
        private string _selectedMountingSystemFamilySymbolName;
        private Visibility _isAdmin;
        private BitmapImage _imagePath;
        /// <summary>
        /// Eight of the fifteen MountingSystemNames entries; the other seven, such as "Cantilever"
        /// or "U profile 50x30", keep all five subtypes.
        /// </summary>
        private readonly ObservableCollection<string> threeMaterialsMountingSystems = new ObservableCollection<string>()
                {
                    "Spacer",
                    "Carrier for trapezoidal sheet",
                    "Central carrier",
                    "Cantilever with welded plate",
                    "G carrier for ceilings 40",
                    "L Cantilever",
                    "Perforated track with one threaded rod",
                    "Perforated track with two threaded rod"
                };

        public Library View
        {
            get
            {
                // The first read creates the Library window bound to this view model, and later
                // reads return that same window until the setter replaces it.
                if (_view == null)
                {
                    _view = new Library { DataContext = this };
                }
                return _view;
            }
            set
            {
                _view = value;
                OnPropertyChanged(nameof(View));
            }
        }

        public ObservableCollection<FamilyItem> FamilyItems
        {
            get { return _familyItems; }
            set
            {
                _familyItems = value;
                OnPropertyChanged(nameof(FamilyItems));
            }
        }

        public int Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                OnPropertyChanged(nameof(Columns));
            }
        }

        /// <summary>
        /// LoadS3BucketTree clears and refills this same collection, so the bound tree sees the
        /// change through the collection's own notifications even though the property raises none.
        /// </summary>
        public ObservableCollection<FolderNode> Folders { get; set; } = new ObservableCollection<FolderNode>();

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                // Only FolderNode selections load items; null or any other object leaves the
                // current previews in place. Example: a node "Gardanor - Spacer" under "2024"
                // loads from "Library/2024/Gardanor - Spacer".
                if (SelectedItem is FolderNode selectedItem)
                {
                    LoadFamilyItems(GetFullPath(selectedItem));
                }
            }
        }

        public ObservableCollection<FamilyItem> FilteredFamilyItems
        {
            get => _filteredFamilyItems;
            set
            {
                _filteredFamilyItems = value;
                OnPropertyChanged(nameof(FilteredFamilyItems));
            }
        }

        public string SearchFamilyInput
        {
            get => _searchFamilyInput;
            set
            {
                _searchFamilyInput = value;
                OnPropertyChanged(nameof(SearchFamilyInput));
                // Filtering runs on every change of the text, so each keystroke rebuilds
                // FilteredFamilyItems.
                SearchFamilyItems();
            }
        }

        public bool IsCheckedSelectAll
        {
            get => _isCheckedSelectAll;
            set
            {
                _isCheckedSelectAll = value;
                OnPropertyChanged(nameof(IsCheckedSelectAll));
                // Ticking or unticking applies to the filtered items only; items hidden by the
                // search keep their own state.
                SelectAllFamilyItems();
            }
        }

        public bool ShowLoadAllSelectedItemsButton
        {
            get => _showLoadAllSelectedItemsButton;
            set
            {
                _showLoadAllSelectedItemsButton = value;
                OnPropertyChanged(nameof(ShowLoadAllSelectedItemsButton));
            }
        }

        public int SelectedItemsCount
        {
            get => _selectedItemsCount;
            set
            {
                _selectedItemsCount = value;
                OnPropertyChanged(nameof(SelectedItemsCount));
            }
        }

        public ObservableCollection<string> SystemNames
        {
            get => _systemNames;
            set
            {
                _systemNames = value;
                OnPropertyChanged(nameof(SystemNames));
            }
        }

        /// <summary>
        /// Holds one system code such as "LNK", which OnUploadSystemCommand joins with the subtype
        /// into the tray type name it searches for.
        /// </summary>
        public string SelectedSystemNames
        {
            get => _selectedSystemNames;
            set
            {
                _selectedSystemNames = value;
                OnPropertyChanged(nameof(SelectedSystemNames));
            }
        }

        /// <summary>
        /// Subtype choices for cable tray systems; unlike MountingSystemSubTypeNames, this list is
        /// set once in Initialize and never narrowed.
        /// </summary>
        public ObservableCollection<string> SubtypeName
        {
            get => _subtypeName;
            set
            {
                _subtypeName = value;
                OnPropertyChanged(nameof(SubtypeName));
            }
        }

        public string SelectedSubtypeName
        {
            get => _selectedSubtypeName;
            set
            {
                _selectedSubtypeName = value;
                OnPropertyChanged(nameof(SelectedSubtypeName));
            }
        }

        public ObservableCollection<string> MountingSystemNames
        {
            get => _mountingSystemNames;
            set
            {
                _mountingSystemNames = value;
                OnPropertyChanged(nameof(MountingSystemNames));
            }
        }

        public string SelectedMountingSystemName
        {
            get => _selectedMountingSystemName;
            set
            {
                _selectedMountingSystemName = value;
                OnPropertyChanged(nameof(SelectedMountingSystemName));
                // Both dependent selections are cleared before the subtype list is rebuilt, and
                // the null passed to the subtype setter skips the symbol lookup there.
                SelectedMountingSystemSubTypeName = null;
                SelectedMountingSystemFamilySymbolName = null;
                // Besides rebuilding the subtype list, this moves the tree selection to the
                // matching family folder, which reloads the previews.
                ChangeMountingSystemSubTypeNames(value);
            }
        }

        public ObservableCollection<string> MountingSystemSubTypeNames
        {
            get => _mountingSystemSubTypeNames;
            set
            {
                _mountingSystemSubTypeNames = value;
                OnPropertyChanged(nameof(MountingSystemSubTypeNames));
            }
        }

        public string SelectedMountingSystemSubTypeName
        {
            get => _selectedMountingSystemSubTypeName;
            set
            {
                _selectedMountingSystemSubTypeName = value;
                OnPropertyChanged(nameof(SelectedMountingSystemSubTypeName));
                if (value != null)
                {
                    // Fire and forget: the setter returns before the names arrive. The
                    // continuation runs only when the task faults, on the UI synchronization
                    // context captured here, and shows the innermost exception's message.
                    GetAllSymbolNamesAsync().ContinueWith(t => CustomMessageBox.Show("Error occured: " + t.Exception.GetBaseException().Message, "Error", CustomMessageBoxMessageTypesEnum.Error),
                        CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        public ObservableCollection<string> MountingSystemFamilySymbolNames
        {
            get => _mountingSystemFamilySymbolNames;
            set
            {
                _mountingSystemFamilySymbolNames = value;
                OnPropertyChanged(nameof(MountingSystemFamilySymbolNames));
            }
        }

        public string SelectedMountingSystemFamilySymbolName
        {
            get => _selectedMountingSystemFamilySymbolName;
            set
            {
                _selectedMountingSystemFamilySymbolName = value;
                OnPropertyChanged(nameof(SelectedMountingSystemFamilySymbolName));
            }
        }
       
        public Visibility IsAdmin
        {
            get => _isAdmin;
            set {
                _isAdmin = value;
                OnPropertyChanged(nameof(IsAdmin));
            }
        }
        
        public BitmapImage ImagePath
        {
            get => _imagePath;
            set {
                _imagePath = value; OnPropertyChanged(nameof(ImagePath));
            }
        }

        /// <summary>
        /// The command properties raise no change notification, so Initialize has to assign them
        /// before the dialog binds to them.
        /// </summary>
        public RelayCommand<FamilyItem> LoadFamilyCommand { get; set; }
        public ICommand LoadSelectedFamiliesCommand { get; set; }
        public ICommand UploadCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand UploadSystemCommand { get; set; }
        public ICommand UploadMountingSystemCommand { get; set; }
        public LibraryViewModel(Autodesk.Revit.UI.UIApplication uiApp) : base(uiApp)
        {
        }

        /// <summary>
        /// Runs the whole dialog session: the setup steps come first, then View.ShowDialog blocks
        /// until the window closes, and only after that does the last line run.
        /// </summary>
        protected override void Initialize()
        {
            // The same versions-file path is hard-coded in CheckAndUpdateCableTrayProjectAsync,
            // and both must match for stored template versions to be read back.
            string versionFilePath = @"C:\ProgramData\Autodesk\Revit\Addins\Gardanor_cable trays_versions.txt";
            InitializeVersionFile(versionFilePath);
            // Visible only when LoginState reports an admin, Collapsed otherwise.
            IsAdmin = LoginState.IsAdmin ? Visibility.Visible : Visibility.Collapsed;
           
            // Short system codes that OnUploadSystemCommand combines with a subtype into tray type
            // names like "GARDANOR LNK PL".
            SystemNames = new ObservableCollection<string>
            {
                "LNK",
                "PNK",
                "MNK",
                "NPNK"
            };

            SubtypeName = new ObservableCollection<string>
            {
                "PL",
                "TC",
                "UP1000",
                "V2A",
                "V4A"
            };

            MountingSystemNames = new ObservableCollection<string>
            {
                "UD carrier for ceilings",
                "Spacer",
                "Carrier for trapezoidal sheet",
                "Central carrier",
                "Cantilever",
                "Cantilever with welded plate",
                "G carrier for ceilings 40",
                "Ceiling UD carrier with welded plate 4A",
                "Ceiling UD carrier with welded plate 2A",
                "U profile 50x30",
                "U profile 50x50",
                "U profile 70x50",
                "L Cantilever",
                "Perforated track with one threaded rod",
                "Perforated track with two threaded rod"
            };

            // Starts with all five subtypes; ChangeMountingSystemSubTypeNames replaces this list
            // whenever a mounting system is chosen.
            MountingSystemSubTypeNames = new ObservableCollection<string>
            {
                "PL",
                "TC",
                "UP1000",
                "V2A",
                "V4A"
            };
            // Empty until a subtype is chosen and GetAllSymbolNamesAsync fills it.
            MountingSystemFamilySymbolNames = new ObservableCollection<string>();

            // LoadS3BucketTree is async void, so the call returns at its first await and the tree
            // fills in later, possibly after the dialog is already open.
            LoadS3BucketTree();

            LoadFamilyCommand = new RelayCommand<FamilyItem>((p) => true, (p) => OnLoadFamily(p));
            LoadSelectedFamiliesCommand = new RelayCommand<object>((p) => true, (p) => LoadSelectedFamilies());
            UploadCommand = new RelayCommand<object>((p) => true, (p) => OnUploadCommand());
            DeleteCommand = new RelayCommand<object>((p) => true, (p) => OnDeleteCommand());
            UploadSystemCommand = new RelayCommand<object>((p) => true, (p) => OnUploadSystemCommand());
            UploadMountingSystemCommand = new RelayCommand<object>((p) => true, (p) => OnUploadMountingSystemCommand());
            // The logo is fetched with the sizes 205 and 80 before the dialog opens.
            ImagePath = _awsS3Service.LoadImageFromS3("Images/Gardanor_logo_library.png", 205, 80);
            View.ShowDialog();
            ShowLoadAllSelectedItemsButton = false;
        }
        /// <summary>
        /// Seeds the versions file with version 1 for each year from 2021 to 2025, but only when no
        /// file exists. An existing file is left untouched, so a year missing from it is added
        /// later by CheckAndUpdateCableTrayProjectAsync.
        /// </summary>
        public void InitializeVersionFile(string versionFilePath)
        {
            if (!File.Exists(versionFilePath))
            {
                var lines = new List<string>
                {
                    "2021;1",
                    "2022;1",
                    "2023;1",
                    "2024;1",
                    "2025;1"
                };

                File.WriteAllLines(versionFilePath, lines);
            }
        }

        private void OnUploadCommand()
        {
            // Each dialog gets a new view model, and the tree is reloaded after it closes so
            // uploaded families appear.
            UploadFamilyViewModel uploadFamilyViewModel = new UploadFamilyViewModel(UiApp);
            uploadFamilyViewModel.View.ShowDialog();
            LoadS3BucketTree();
        }

        private void OnDeleteCommand()
        {
            // After the delete dialog closes, the tree is rebuilt from S3 so removed folders
            // disappear.
            DeleteFamilyViewModel deleteFamilyViewModel = new DeleteFamilyViewModel(UiApp);
            deleteFamilyViewModel.View.ShowDialog();
            LoadS3BucketTree();
        }

        /// <summary>
        /// Copies every type of the selected mounting-system family whose name contains the subtype
        /// from the local template into the active document, then starts placement of the one type
        /// the user picked. The template refresh, copy and cleanup follow the same steps as
        /// OnUploadSystemCommand, but there is no check for types already in the document; the
        /// duplicate-name handler keeps any existing ones.
        /// </summary>
        private async void OnUploadMountingSystemCommand()
        {
            LoadingWindow loadingWindow = null;
            Dispatcher loadingDispatcher = null;

            // The loading window runs on its own STA thread with its own dispatcher, because WPF
            // windows need an STA thread; IsBackground lets the process end even if that thread is
            // still running.
            Thread loadingThread = new Thread(() =>
            {
                loadingWindow = new LoadingWindow();
                loadingDispatcher = Dispatcher.CurrentDispatcher;
                loadingWindow.ShowDialog();
                Dispatcher.Run();
            });
            loadingThread.SetApartmentState(ApartmentState.STA);
            loadingThread.IsBackground = true;
            loadingThread.Start();
            // Spin-waits in 10 ms steps until the thread has built the window and captured its
            // dispatcher. Every later Close must go through loadingDispatcher because the window
            // belongs to that thread.
            while (loadingWindow == null || loadingDispatcher == null)
            {
                Thread.Sleep(10);
            }
            // All three selections are required; if any one is missing, the loading window closes
            // and the selection error is shown.
            if (!string.IsNullOrEmpty(SelectedMountingSystemName)
                   && !string.IsNullOrEmpty(SelectedMountingSystemSubTypeName)
                   && !string.IsNullOrEmpty(SelectedMountingSystemFamilySymbolName))
            {
                Transaction tx = new Transaction(Doc, "Copy Fitting Type");
                Document sourceDoc = null;

                try
                {
                    string revitVersion = UiApp.Application.VersionNumber;
                    // For Revit "2024" this resolves to the GardanorFamilies folder under 2024
                    // with the file Gardanor_cable trays_R2024.rvt; GetAllSymbolNamesAsync and
                    // OnUploadSystemCommand build the same path.
                    string localPath = $@"C:\ProgramData\Autodesk\Revit\Addins\{revitVersion}\GardanorFamilies\Gardanor_cable trays_R{revitVersion}.rvt";
                    // A missing template is downloaded outright; an existing one is compared with
                    // the S3 version and replaced only when S3 is newer.
                    if (!File.Exists(localPath))
                    {
                        await _awsS3Service.DownloadCableTrayProject(localPath, revitVersion);
                    }
                    else
                    {
                        await CheckAndUpdateCableTrayProjectAsync(revitVersion);
                    }

                    // The template is opened as a separate document, and each branch below closes
                    // it without saving.
                    sourceDoc = UiApp.Application.OpenDocumentFile(localPath);

                    // A symbol matches when its family is named "Gardanor - " plus the mounting
                    // system, and its type name contains the subtype, not equals it. With subtype
                    // "TC", every type with "TC" anywhere in its name gets copied.
                    var symbolToCopy = new FilteredElementCollector(sourceDoc)
                     .OfClass(typeof(FamilySymbol))
                     .Cast<FamilySymbol>()
                     .Where(fs => fs.FamilyName == "Gardanor - " + SelectedMountingSystemName && fs.Name.Contains(SelectedMountingSystemSubTypeName))
                     .ToList();

                    // With no match nothing is copied, and both the source document and the
                    // loading window are closed before the message appears.
                    if (!symbolToCopy.Any())
                    {
                        sourceDoc.Close(false);
                        loadingDispatcher.Invoke(() =>
                        {
                            loadingWindow.Close();
                        });

                        CustomMessageBox.Show("Specified fitting type not found in source project.",
                               "Error",
                               CustomMessageBoxMessageTypesEnum.Error);
                    }
                    else
                    {
                        var elementIdsToCopy = new List<ElementId>();

                        foreach (FamilySymbol symbol in symbolToCopy)
                        {
                            elementIdsToCopy.Add(symbol.Id);
                        }

                        // UseExistingTypeHandler makes any type whose name already exists in Doc
                        // keep the destination document's version of that type.
                        CopyPasteOptions options = new CopyPasteOptions();
                        options.SetDuplicateTypeNamesHandler(new UseExistingTypeHandler());

                        // The copy is a single transaction on Doc; sourceDoc is only read.
                        tx.Start();
                        ElementTransformUtils.CopyElements(
                                sourceDoc,
                                elementIdsToCopy,
                                Doc,
                                Transform.Identity,
                                options
                            );
                        tx.Commit();
                        sourceDoc.Close(false);

                        loadingDispatcher.Invoke(() =>
                        {
                            loadingWindow.Close();
                        });
                        // The library dialog is closed before the placement prompt starts.
                        View.Close();

                        // Here the type name must equal the user's choice exactly, whereas the
                        // copy above matched on a contained subtype. The choice came from
                        // GetAllSymbolNamesAsync with that same contains rule, so the chosen type
                        // was among the copied ones.
                        var symbolToActivate = new FilteredElementCollector(Doc)
                            .OfClass(typeof(FamilySymbol))
                            .Cast<FamilySymbol>()
                            .FirstOrDefault(fs => fs.FamilyName == "Gardanor - " + SelectedMountingSystemName && fs.Name == SelectedMountingSystemFamilySymbolName);

                        if (symbolToActivate == null)
                        {
                            CustomMessageBox.Show("Uploaded family symbol could not be found.",
                              "Error",
                              CustomMessageBoxMessageTypesEnum.Error);
                        }
                        else
                        {
                            // Activation needs its own transaction because the copy transaction
                            // has already been committed.
                            if (!symbolToActivate.IsActive)
                            {
                                using (Transaction t = new Transaction(Doc, "Activate Symbol"))
                                {
                                    t.Start();
                                    symbolToActivate.Activate();
                                    t.Commit();
                                }
                            }
                            UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { symbolToActivate.Id });
                            // Starts Revit's placement mode with this type; if the user cancels,
                            // the exception is handled below.
                            UiApp.ActiveUIDocument.PromptForFamilyInstancePlacement(symbolToActivate);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only an unfinished copy transaction is rolled back; anything already
                    // committed stays in Doc.
                    if (tx.HasStarted() && !tx.HasEnded())
                        tx.RollBack();
                    // IsValidObject turns false once the source document has been closed, which
                    // keeps this cleanup from closing it a second time.
                    if (sourceDoc != null && sourceDoc.IsValidObject)
                        sourceDoc.Close(false);
                    loadingDispatcher.Invoke(() =>
                    {
                        loadingWindow.Close();
                    });
                    // Placement that the user cancels ends here too, and needs no message.
                    if (!(ex is Autodesk.Revit.Exceptions.OperationCanceledException))
                        CustomMessageBox.Show("Error occured: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                }
            }
            else
            {
                loadingDispatcher.Invoke(() =>
                {
                    loadingWindow.Close();
                });

                CustomMessageBox.Show("Please select system and subtype.",
                            "Error",
                            CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        /// <summary>
        /// When called from the setter, the argument and SelectedMountingSystemName hold the same
        /// value. For "Spacer" in Revit 2024, the node "Gardanor - Spacer" under "2024" becomes
        /// SelectedItem; with no match, SelectedItem becomes null and the previews stay as they
        /// were.
        /// </summary>
        private void ChangeMountingSystemSubTypeNames(string selectedMountingSystem)
        {
            string revitVersion = UiApp.Application.VersionNumber;
            SelectedItem = FindFolderNode(Folders, "Gardanor - " + SelectedMountingSystemName, revitVersion);
            // The systems in threeMaterialsMountingSystems only get the first three subtypes.
            // Names are compared exactly, as MountingSystemNames spells them.
            if (threeMaterialsMountingSystems.Contains(selectedMountingSystem))
                MountingSystemSubTypeNames = new ObservableCollection<string>
                {
                    "PL",
                    "TC",
                    "UP1000",
                };
            else
                MountingSystemSubTypeNames = new ObservableCollection<string>
                {
                    "PL",
                    "TC",
                    "UP1000",
                    "V2A",
                    "V4A"
                };
        }
        /// <summary>
        /// Static, so cached names outlive this dialog and are shared by every LibraryViewModel in
        /// the process; each key combines mounting system, subtype and Revit version.
        /// </summary>
        private static Dictionary<string, List<string>> _symbolCache = new Dictionary<string, List<string>>();
        /// <summary>
        /// This is called from the subtype setter, which shows any failure. It only downloads the
        /// template when it's missing and doesn't check for a newer version, so the names it lists
        /// come from whatever local copy exists.
        /// </summary>
        public async Task GetAllSymbolNamesAsync()
        {
            // Example key: "Spacer-TC-2024". On a hit, the cached list is copied into a new
            // collection and the template is not opened.
            string cacheKey = $"{SelectedMountingSystemName}-{SelectedMountingSystemSubTypeName}-{UiApp.Application.VersionNumber}";

            if (_symbolCache.TryGetValue(cacheKey, out var cached))
            {
                MountingSystemFamilySymbolNames = new ObservableCollection<string>(cached);
                return;
            }

            string revitVersion = UiApp.Application.VersionNumber;
            string localPath = $@"C:\ProgramData\Autodesk\Revit\Addins\{revitVersion}\GardanorFamilies\Gardanor_cable trays_R{revitVersion}.rvt";
            if (!File.Exists(localPath))
            {
                await _awsS3Service.DownloadCableTrayProject(localPath, revitVersion);
            }

            Document sourceDoc = UiApp.Application.OpenDocumentFile(localPath);

            // Same matching rule as the mounting-system copy: the family name must match exactly,
            // and the type name must contain the subtype.
            var symbolToCopy = new FilteredElementCollector(sourceDoc)
            .OfClass(typeof(FamilySymbol))
            .Cast<FamilySymbol>()
            .Where(fs => fs.FamilyName == "Gardanor - " + SelectedMountingSystemName && fs.Name.Contains(SelectedMountingSystemSubTypeName))
            .ToList();

            // Nothing is cached for an empty result, so the next selection of this pair opens the
            // template again, and the previous symbol list stays bound.
            if (!symbolToCopy.Any())
            {
                sourceDoc.Close(false);
                CustomMessageBox.Show("Specified fitting type not found in source project.",
                    "Error",
                    CustomMessageBoxMessageTypesEnum.Error);
                return;
            }

            // Names are deduplicated and sorted before display, and the cache stores a copy of the
            // same list.
            MountingSystemFamilySymbolNames = new ObservableCollection<string>(
                symbolToCopy
                .Select(s => s.Name)
                .Distinct()
                .OrderBy(name => name)
            );

            _symbolCache[cacheKey] = MountingSystemFamilySymbolNames.ToList();
            sourceDoc.Close(false);
        }

        /// <summary>
        /// A node matches only when its name and its parent's name both match, for example
        /// "Gardanor - Spacer" under "2024". The search is depth first and returns the first match.
        /// </summary>
        private FolderNode FindFolderNode(IEnumerable<FolderNode> nodes, string targetName, string parentName)
        {
            foreach (var node in nodes)
            {
                // A root-level node with a null Parent never matches, because null never equals
                // the parent name.
                if (node.Name == targetName && node.Parent?.Name == parentName)
                    return node;

                var match = FindFolderNode(node.SubFolders, targetName, parentName);
                if (match != null)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// Copies the cable tray type named after the selected system and subtype from the template
        /// into Doc, then lets the user draw one tray of that type. The selections are checked
        /// first, then the current document, then the template.
        /// </summary>
        private async void OnUploadSystemCommand()
        {
            LoadingWindow loadingWindow = null;
            Dispatcher loadingDispatcher = null;

            Thread loadingThread = new Thread(() =>
            {
                loadingWindow = new LoadingWindow();
                loadingDispatcher = Dispatcher.CurrentDispatcher;
                loadingWindow.ShowDialog();
                Dispatcher.Run();
            });
            loadingThread.SetApartmentState(ApartmentState.STA);
            loadingThread.IsBackground = true;
            loadingThread.Start();
            // Same loading-window handshake as in OnUploadMountingSystemCommand: wait until the
            // window and its dispatcher exist.
            while (loadingWindow == null || loadingDispatcher == null)
            {
                Thread.Sleep(10);
            }

            // Both the system and the subtype are required.
            if (!string.IsNullOrEmpty(SelectedSystemNames) && !string.IsNullOrEmpty(SelectedSubtypeName))
            {
                Transaction tx = new Transaction(Doc, "Copy Cable Tray Type");
                Document sourceDoc = null;

                try
                {
                    // Check for existing type in current document
                    var trayCollectorCurrentDoc = new FilteredElementCollector(Doc)
                       .OfClass(typeof(CableTrayType));

                    // If a tray type whose name contains "GARDANOR <system> <subtype>" already
                    // exists here, the command stops before downloading or opening the template.
                    var targetTrayCurrentDoc = trayCollectorCurrentDoc
                        .Cast<CableTrayType>()
                        .FirstOrDefault(t => t.Name.Contains("GARDANOR " + SelectedSystemNames + " " + SelectedSubtypeName));

                    if (targetTrayCurrentDoc != null)
                    {
                        loadingDispatcher.Invoke(() =>
                        {
                            loadingWindow.Close();
                        });
                        Services.CustomMessageBox.Show("Selected system already exist in current document.", "Warning", CustomMessageBoxMessageTypesEnum.Warning);
                        return;
                    }


                    string revitVersion = UiApp.Application.VersionNumber;
                    string localPath = $@"C:\ProgramData\Autodesk\Revit\Addins\{revitVersion}\GardanorFamilies\Gardanor_cable trays_R{revitVersion}.rvt";

                    if (!File.Exists(localPath))
                    {
                        await _awsS3Service.DownloadCableTrayProject(localPath, revitVersion);
                    }
                    else
                    {
                        await CheckAndUpdateCableTrayProjectAsync(revitVersion);
                    }

                    sourceDoc = UiApp.Application.OpenDocumentFile(localPath);

                    // Find the CableTrayType to copy 
                    var trayCollector = new FilteredElementCollector(sourceDoc)
                        .OfClass(typeof(CableTrayType));

                    // Example: system "PNK" with subtype "PL" searches for "GARDANOR PNK PL"; the
                    // space before the code keeps "GARDANOR NPNK PL" from matching, but any longer
                    // name that contains the phrase does match, and the first one found wins.
                    var targetCableTray = trayCollector
                        .Cast<CableTrayType>()
                        .FirstOrDefault(t => t.Name.Contains("GARDANOR " + SelectedSystemNames + " " + SelectedSubtypeName));

                    if (targetCableTray == null)
                    {
                        loadingDispatcher.Invoke(() =>
                        {
                            loadingWindow.Close();
                        });
                        Services.CustomMessageBox.Show("Selected system does not exist.", "Warning", CustomMessageBoxMessageTypesEnum.Warning);
                        sourceDoc.Close(false);
                        return;
                    }

                    // Copy that type into the current document
                    ICollection<ElementId> elementsToCopy = new Collection<ElementId> { targetCableTray.Id };

                    CopyPasteOptions options = new CopyPasteOptions();
                    options.SetDuplicateTypeNamesHandler(new UseExistingTypeHandler());

                    tx.Start();
                    ElementTransformUtils.CopyElements(
                        sourceDoc,
                        elementsToCopy,
                        Doc,
                        Transform.Identity,
                        options
                    );
                    tx.Commit();
                    // The source document is closed as soon as the copy is committed, and the
                    // placement part below works on Doc only.
                    sourceDoc.Close(false);

                    loadingDispatcher.Invoke(() =>
                    {
                        loadingWindow.Close();
                    });
                    View.Close();

                    // A second transaction, so a cancelled or failed placement rolls back only the
                    // tray and not the copied type.
                    Transaction tx2 = new Transaction(Doc, "Place Cable Tray");

                    try
                    {
                        // Re-queries the current document with the same name rule, now finding the
                        // type that was just copied or the existing one it was mapped to.
                        targetTrayCurrentDoc = trayCollectorCurrentDoc
                           .Cast<CableTrayType>()
                           .FirstOrDefault(t => t.Name.Contains("GARDANOR " + SelectedSystemNames + " " + SelectedSubtypeName));

                        // Select it in the UI
                        UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>() { targetTrayCurrentDoc.Id });

                        Level level;
                        // The tray goes on the view's own level when the view has one; otherwise
                        // the level whose elevation is nearest the view origin's height is used.
                        // Example: origin Z 10 with levels at 0 and 12 picks the level at 12,
                        // since 2 is less than 10.
                        if (Doc.ActiveView.GenLevel != null)
                        {
                            level = Doc.GetElement(Doc.ActiveView.GenLevel.Id) as Level;
                        }
                        else
                        {
                            var elevation = Doc.ActiveView.Origin.Z;
                            level = new FilteredElementCollector(Doc)
                                    .OfClass(typeof(Level))
                                    .Cast<Level>()
                                    .OrderBy(l => Math.Abs(l.Elevation - elevation))
                                    .FirstOrDefault();
                        }
                        // Pick start and end points
                        XYZ pt1 = UiApp.ActiveUIDocument.Selection.PickPoint("Pick start point for cable tray");
                        XYZ pt2 = UiApp.ActiveUIDocument.Selection.PickPoint("Pick end point for cable tray");

                        // The transaction starts only after both points are picked, so a cancelled
                        // pick leaves no transaction open.
                        tx2.Start();
                        CableTray.Create(Doc, targetTrayCurrentDoc.Id, pt1, pt2, level.Id);
                        tx2.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tx2.HasStarted() && !tx2.HasEnded())
                            tx2.RollBack();
                        // A pick that the user cancels needs no message.
                        if (!(ex is Autodesk.Revit.Exceptions.OperationCanceledException))
                            Services.CustomMessageBox.Show("Error occured: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                    }
                }
                catch (Exception ex)
                {
                    // This outer handler covers the check, download, template opening and copy,
                    // and it has no filter for cancellation.
                    if (tx.HasStarted() && !tx.HasEnded())
                        tx.RollBack();
                    if (sourceDoc != null && sourceDoc.IsValidObject)
                        sourceDoc.Close(false);
                    loadingDispatcher.Invoke(() =>
                    {
                        loadingWindow.Close();
                    });

                    Services.CustomMessageBox.Show("Error occured: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                }
            }
            else
            {
                loadingDispatcher.Invoke(() =>
                {
                    loadingWindow.Close();
                });

                Services.CustomMessageBox.Show("Please select system and subtype.", "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        /// <summary>
        /// Keeps the local template in step with S3: it reads the stored version for this Revit
        /// year, compares it with the version in the S3 object's metadata, and downloads the file
        /// and records the new version only when S3 is newer.
        /// </summary>
        public async Task CheckAndUpdateCableTrayProjectAsync(string revitVersion)
        {
            string basePath = @"C:\ProgramData\Autodesk\Revit\Addins\" + revitVersion + @"\GardanorFamilies\";
            string localPath = System.IO.Path.Combine(basePath, "Gardanor_cable trays_R" + revitVersion + ".rvt");
            string versionFilePath = @"C:\ProgramData\Autodesk\Revit\Addins\Gardanor_cable trays_versions.txt";

            // Creating the folder here lets the download write the template even on the first use
            // of a Revit version.
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            // Read the local version from the versions txt file, stored as RevitYear;Version
            string localFileVersion = "0";
            // The version stays "0" when the file or the year's line is missing, so any S3 version
            // above 0 triggers a download.
            if (File.Exists(versionFilePath))
            {
                var lines = File.ReadAllLines(versionFilePath);
                var line = lines.FirstOrDefault(l => l.StartsWith(revitVersion + ";"));
                if (line != null)
                {
                    // Example: the line "2024;3" gives "3".
                    localFileVersion = line.Split(';')[1];
                }
            }
            // Read the project's version from its S3 metadata
            var s3Metadata = await _awsS3Service.GetObjectMetadataAsync(@"GardanorProject/Gardanor_cable trays_R" + revitVersion + ".rvt");

            // The S3 object must carry a "version" metadata entry, and the comparison below parses
            // it as dot-separated integers.
            string s3Version = s3Metadata.Metadata["version"];
            bool needsUpdate = IsFirstVersionGreater(s3Version, localFileVersion);

            // If the S3 version is newer, download it from S3
            if (needsUpdate)
            {
                await _awsS3Service.DownloadCableTrayProject(localPath, revitVersion);

                // Then update local version
                List<string> updatedLines = new List<string>();
                bool found = false;

                if (File.Exists(versionFilePath))
                {
                    // Rewrites the file keeping every other year's line and replacing each line
                    // for this year with the S3 version.
                    foreach (var line in File.ReadAllLines(versionFilePath))
                    {
                        if (line.StartsWith(revitVersion + ";"))
                        {
                            updatedLines.Add(revitVersion + ";" + s3Version);
                            found = true;
                        }
                        else
                        {
                            updatedLines.Add(line);
                        }
                    }
                }

                // If version not found by revit year,  add it
                if (!found)
                {
                    updatedLines.Add(revitVersion + ";" + s3Version);
                }

                // The versions file is written only after the download call has returned, so a
                // download that throws leaves the old version recorded.
                File.WriteAllLines(versionFilePath, updatedLines);
            }
        }

        /// <summary>
        /// Compares dot-separated integer versions segment by segment, counting missing segments as
        /// 0. Examples: "1.2" vs "1" is true at the second segment (2 &gt; 0); "1.0" vs "1" is
        /// false because they are equal; "2" vs "10" is false because 2 &lt; 10 numerically. A
        /// non-numeric segment makes int.Parse throw a FormatException.
        /// </summary>
        public static bool IsFirstVersionGreater(string version1, string version2)
        {
            int[] v1 = version1.Split('.').Select(int.Parse).ToArray();
            int[] v2 = version2.Split('.').Select(int.Parse).ToArray();

            // Compare each segment of the version starting from the most significant
            for (int i = 0; i < Math.Max(v1.Length, v2.Length); i++)
            {
                int segment1 = i < v1.Length ? v1[i] : 0;
                int segment2 = i < v2.Length ? v2[i] : 0;

                if (segment1 > segment2) return true;
                if (segment1 < segment2) return false;
            }

            return false; // Versions are equal
        }
        /// <summary>
        /// Only success is reported here; LoadFamily shows its own errors, and a declined overwrite
        /// shows nothing.
        /// </summary>
        private void OnLoadFamily(FamilyItem currentObject)
        {
            bool loaded = LoadFamily(currentObject);
            if (loaded)
                Services.CustomMessageBox.Show("Successfully loaded " + currentObject.FamilyName + " families.", "Information", CustomMessageBoxMessageTypesEnum.Information);
        }
        /// <summary>
        /// Downloads one family file, loads it into Doc and activates its types, returning true
        /// only when the load succeeded. It returns false with no message when the user declines an
        /// overwrite, and with a message for a newer-version family or an error.
        /// </summary>
        private bool LoadFamily(FamilyItem currentObject)
        {
            string familyName = currentObject.FamilyName;
            FilteredElementCollector collector = new FilteredElementCollector(Doc);
            Family existingFamily = collector.OfClass(typeof(Family))
                                              .FirstOrDefault(f => f.Name.Equals(familyName, StringComparison.OrdinalIgnoreCase)) as Family;
            bool isOverwrite = false;
            if (existingFamily != null)
            {
                var result = CustomMessageBox.Confirmation("Family " + currentObject.FamilyName + " already exist in current project.\nDo you want to override that family?", "Confirmation");
                if (result == false)
                {
                    return false;
                }
                isOverwrite = true;
            }
            string revitVersion = UiApp.Application.VersionNumber;
            string familiesPath = @"C:\ProgramData\Autodesk\Revit\Addins\" + revitVersion + @"\Families\";
            if (!Directory.Exists(familiesPath))
            {
                Directory.CreateDirectory(familiesPath);
            }

            // The second key segment is taken as the family's Revit year:
            // "Library/2023/Doors/Door.rfa" gives 2023. A segment that is not a number leaves
            // familyYear at 0, which passes the check.
            string[] keySegments = currentObject.Key.Split('/');
            int.TryParse(keySegments[1], out int familyYear);
            int.TryParse(revitVersion, out int currentRevitYear);
            if (familyYear > currentRevitYear)
            {
                CustomMessageBox.Show("This family is saved in later version of Revit.",
                              "Error",
                              CustomMessageBoxMessageTypesEnum.Error);
                return false;
            }

            LoadingWindow loadingWindow = null;
            Dispatcher loadingDispatcher = null;

            Thread loadingThread = new Thread(() =>
            {
                loadingWindow = new LoadingWindow();
                loadingDispatcher = Dispatcher.CurrentDispatcher;
                loadingWindow.ShowDialog();
                Dispatcher.Run();
            });
            loadingThread.SetApartmentState(ApartmentState.STA);
            loadingThread.IsBackground = true;
            loadingThread.Start();
            while (loadingWindow == null || loadingDispatcher == null)
            {
                Thread.Sleep(10);
            }

            try
            {
                // The download is synchronous, and the file lands in the per-version Families
                // folder under the family name.
                _awsS3Service.DownloadFamilyFile(currentObject.Key, Path.Combine(familiesPath, currentObject.FamilyName + ".rfa"));
                using (Transaction tr = new Transaction(Doc))
                {
                    tr.Start("Load familes");
                    // Passes on whether the user agreed to override the existing family.
                    IFamilyLoadOptions familyOptions = new CustomFamilyLoadOption(isOverwrite);
                    Family loadedFamily;
                    bool loaded = Doc.LoadFamily(Path.Combine(familiesPath, currentObject.FamilyName + ".rfa"), familyOptions, out loadedFamily);
                    if (loaded)
                    {
                        // Types are activated while the load transaction is still open.
                        if (loadedFamily != null)
                            ActivateSymbols(loadedFamily);
                    }
                    else
                    {
                        // Deletes the whole Families folder for this Revit version with everything
                        // in it, not just the downloaded file; the success and error paths do the
                        // same.
                        Directory.Delete(familiesPath, true);

                        loadingDispatcher.Invoke(() =>
                        {
                            loadingWindow.Close();
                        });

                        tr.RollBack();
                        return false;
                    }
                    tr.Commit();
                }
            }
            catch (Exception ex)
            {
                if (Directory.Exists(familiesPath))
                    Directory.Delete(familiesPath, true);
                loadingDispatcher.Invoke(() =>
                {
                    loadingWindow.Close();
                });
                CustomMessageBox.Show("Error occured: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                return false;
            }

            Directory.Delete(familiesPath, true);

            loadingDispatcher.Invoke(() =>
            {
                loadingWindow.Close();
            });

            return true;
        }

        /// <summary>
        /// Loads each ticked item among the filtered ones in turn. Every item runs the full
        /// LoadFamily flow, with its own loading window and any confirmation, and a declined or
        /// failed item counts as a failure; five ticked with one declined reports 4 loaded and 1
        /// failed.
        /// </summary>
        private void LoadSelectedFamilies()
        {
            // An empty or missing list returns silently, without the "No families selected!"
            // warning.
            if(FilteredFamilyItems == null || FilteredFamilyItems.Count == 0)
                return;
            var selectedItems = FilteredFamilyItems
                .Where(f => f.IsSelected)
                .ToList();

            if (selectedItems.Count == 0)
            {
                CustomMessageBox.Show("No families selected!", "Warning", CustomMessageBoxMessageTypesEnum.Warning);
                return;
            }

            int successCount = 0;
            int failCount = 0;

            foreach (var item in selectedItems)
            {
                try
                {
                    if (LoadFamily(item))
                    {
                        successCount++;
                    }
                    else
                    {
                        failCount++;
                    }
                }
                catch (Exception)
                {
                    failCount++;
                }
            }

            string resultMessage = $"Successfully loaded {successCount} families.";
            if (failCount > 0)
            {
                resultMessage += $" Failed to load {failCount} families.";
            }

            CustomMessageBox.Show(resultMessage, "Information", CustomMessageBoxMessageTypesEnum.Information);
            // Setting IsCheckedSelectAll to false runs SelectAllFamilyItems through its setter,
            // which unticks the filtered items.
            IsCheckedSelectAll = false;
            foreach (var familyItem in FilteredFamilyItems)
            {
                familyItem.IsSelected = false;
            }
        }
        /// <summary>
        /// Rebuilds the folder tree from the S3 folder keys and keeps the tree selection across the
        /// refresh.
        /// </summary>
        public async void LoadS3BucketTree()
        {
            var allFiles = await _awsS3Service.LoadS3Folders();
            // Example: "Library/2024/Doors/" becomes "2024/Doors"; sorting and Distinct remove
            // repeats before the tree is built.
            var listOfFolders = allFiles.AsParallel().Select(path => path.Replace("Library/", "").TrimEnd('/')).OrderBy((f) => f).Distinct().ToList();
            var rootFolder = FolderTreeHelper.BuildFolderTree(listOfFolders);

            // The selection is cleared before Folders changes and set back afterwards; setting it
            // back to a FolderNode runs the setter again, which reloads that folder's previews.
            var tempSelectedItem = SelectedItem;
            SelectedItem = null;
            Folders.Clear();
            foreach (var subFolder in rootFolder.SubFolders)
            {
                Folders.Add(subFolder);
            }
            SelectedItem = tempSelectedItem;
        }

        /// <summary>
        /// async void, so callers don't wait for it, and FamilyItems and FilteredFamilyItems change
        /// whenever the S3 requests finish.
        /// </summary>
        public async void LoadFamilyItems(string rootDirectory)
        {
            var imageKeys = await _awsS3Service.GetImages(rootDirectory);

            List<FamilyItem> items = await LoadFamilyItemsAsync(imageKeys);
            FamilyItems = new ObservableCollection<FamilyItem>(items);
            foreach (var item in FamilyItems)
            {
                // The handler counts over FilteredFamilyItems as it stands when the event fires,
                // so selections hidden by the search are not counted.
                item.SelectionChanged += (s, e) =>
                {
                    SelectedItemsCount = FilteredFamilyItems.Count(i => i.IsSelected);
                    UpdateLoadForSelectedItemsButtonVisibility();
                };
            }
            FilteredFamilyItems = new ObservableCollection<FamilyItem>(FamilyItems);
            // Columns is recomputed only when a folder loads, from the dialog's width at that
            // moment.
            Columns = CalculateColumns();
            UpdateLoadForSelectedItemsButtonVisibility();
        }

        /// <summary>
        /// Builds the S3 prefix for a tree node by walking up through Parent until a null parent or
        /// a node named "Root", then prefixing "Library". Example: "Doors" under "2023" under Root
        /// gives "Library/2023/Doors".
        /// </summary>
        private string GetFullPath(FolderNode folderNode)
        {
            var pathSegments = new List<string>();

            while (folderNode != null && folderNode.Name != "Root")
            {
                pathSegments.Insert(0, folderNode.Name);
                folderNode = folderNode.Parent;
            }
            pathSegments.Insert(0, "Library");

            return string.Join("/", pathSegments);
        }

        /// <summary>
        /// Each tile is counted as 100 wide, so an 850-wide window gives 850 / 100 = 8.5, which the
        /// cast truncates to 8 columns.
        /// </summary>
        private int CalculateColumns()
        {
            double availableWidth = View.ActualWidth;
            double itemWidth = 100; // width + Margin

            return (int)(availableWidth / itemWidth);
        }

        /// <summary>
        /// Loads all preview images concurrently and maps each one to a FamilyItem; Task.WhenAll
        /// keeps the input order, and keys whose image comes back null are dropped. Example:
        /// "Library/2023/Doors/Door.png" yields the family "Door" with the key
        /// "Library/2023/Doors/Door.rfa".
        /// </summary>
        public async Task<List<FamilyItem>> LoadFamilyItemsAsync(List<string> imageKeys)
        {
            var tasks = imageKeys.Select(async (key) =>
            {
                BitmapImage image = await _awsS3Service.LoadImageFromS3Async(key, 120, 120);
                if (image == null)
                    return null;

                string familyName = Path.GetFileNameWithoutExtension(key);

                return new FamilyItem
                {
                    PreviewImage = image,
                    FamilyName = familyName,
                    Key = Path.ChangeExtension(key, ".rfa")
                };
            });

            var results = await Task.WhenAll(tasks);

            return results.Where(item => item != null).ToList();
        }

        /// <summary>
        /// Activates every type of the loaded family and regenerates after each one. It runs inside
        /// LoadFamily's open transaction, which Activate and Regenerate require.
        /// </summary>
        private FamilyInstance ActivateSymbols(Family family)
        {
            FamilyInstance loadedFamilyInstance = null;

            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();

            foreach (ElementId symbolId in familySymbolIds)
            {
                FamilySymbol familySymbol = Doc.GetElement(symbolId) as FamilySymbol;
                if (familySymbol != null)
                {
                    familySymbol.Activate();
                    Doc.Regenerate();
                }
            }

            return loadedFamilyInstance;
        }

        /// <summary>
        /// The button shows when select-all is ticked or at least one filtered item is selected,
        /// and the count is refreshed at the same time.
        /// </summary>
        private void UpdateLoadForSelectedItemsButtonVisibility()
        {
            if (FilteredFamilyItems == null)
            {
                ShowLoadAllSelectedItemsButton = false;
                return;
            }

            int selectedCount = FilteredFamilyItems.Count(i => i.IsSelected);
            ShowLoadAllSelectedItemsButton = IsCheckedSelectAll || selectedCount >= 1;
            SelectedItemsCount = selectedCount;
        }

        /// <summary>
        /// Matches a case-insensitive substring of the family name, and blank or whitespace input
        /// restores all items. The filtered items are the same objects, so ticks survive filtering.
        /// </summary>
        private void SearchFamilyItems()
        {
            if (FamilyItems == null)
                return;
            if (string.IsNullOrWhiteSpace(SearchFamilyInput))
            {
                FilteredFamilyItems = new ObservableCollection<FamilyItem>(FamilyItems);
            }
            else
            {
                var filteredItems = FamilyItems
                                    .Where(f => f.FamilyName.IndexOf(SearchFamilyInput, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

                FilteredFamilyItems = new ObservableCollection<FamilyItem>(filteredItems);
            }
        }

        private void SelectAllFamilyItems()
        {
            if (FilteredFamilyItems == null)
                return;
            foreach (var item in FilteredFamilyItems)
            {
                item.IsSelected = IsCheckedSelectAll;
            }
            UpdateLoadForSelectedItemsButtonVisibility();
        }
        /// <summary>
        /// Answers Revit's duplicate-type question during CopyElements by keeping the destination
        /// document's types, so a type already in Doc with the same name is used instead of the
        /// copied one.
        /// </summary>
        public class UseExistingTypeHandler : IDuplicateTypeNamesHandler
        {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(Document doc, DuplicateTypeNamesHandlerArgs args)
            {
                // Always reuse existing type
                return DuplicateTypeAction.UseDestinationTypes;
            }

            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
            {
                // Always reuse existing type
                return DuplicateTypeAction.UseDestinationTypes;
            }
        }
    }
}
