// Stand-in for Google Cloud Firestore, which no registry here serves. Documents are kept in memory
// for the process, one store per project id. Only the members FirebaseUserService calls are here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    public class FirestoreDb
    {
        private static readonly ConcurrentDictionary<string, FirestoreDb> Databases =
            new ConcurrentDictionary<string, FirestoreDb>();

        internal readonly ConcurrentDictionary<string, Dictionary<string, object>> Documents =
            new ConcurrentDictionary<string, Dictionary<string, object>>();

        public static FirestoreDb Create(string projectId)
        {
            return Databases.GetOrAdd(projectId ?? string.Empty, _ => new FirestoreDb());
        }

        public CollectionReference Collection(string path)
        {
            return new CollectionReference(this, path);
        }
    }

    public class CollectionReference
    {
        private readonly FirestoreDb _db;
        private readonly string _path;

        internal CollectionReference(FirestoreDb db, string path)
        {
            _db = db;
            _path = path;
        }

        public DocumentReference Document(string documentId)
        {
            return new DocumentReference(_db, _path + "/" + documentId);
        }
    }

    public class WriteResult
    {
    }

    public class DocumentReference
    {
        private readonly FirestoreDb _db;
        private readonly string _path;

        internal DocumentReference(FirestoreDb db, string path)
        {
            _db = db;
            _path = path;
        }

        /// <summary>
        /// Replaces the whole document with the public properties of the given object.
        /// </summary>
        public Task<WriteResult> SetAsync(object documentData)
        {
            var fields = new Dictionary<string, object>();
            // A dictionary is read here by its properties, not its entries, unlike Firestore,
            // which stores a dictionary's key-value pairs as the document's fields.
            foreach (var property in documentData.GetType().GetProperties())
                fields[property.Name] = property.GetValue(documentData);
            _db.Documents[_path] = fields;
            return Task.FromResult(new WriteResult());
        }

        public Task<DocumentSnapshot> GetSnapshotAsync()
        {
            _db.Documents.TryGetValue(_path, out var fields);
            return Task.FromResult(new DocumentSnapshot(fields));
        }
    }

    public class DocumentSnapshot
    {
        private readonly Dictionary<string, object> _fields;

        internal DocumentSnapshot(Dictionary<string, object> fields)
        {
            _fields = fields;
        }

        public bool Exists => _fields != null;

        public bool ContainsField(string path)
        {
            return _fields != null && _fields.ContainsKey(path);
        }

        public T GetValue<T>(string path)
        {
            if (!ContainsField(path))
                throw new InvalidOperationException("Field not found: " + path);
            return (T)Convert.ChangeType(_fields[path], typeof(T));
        }
    }
}
