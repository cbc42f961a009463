namespace Gardanor.Model
{
    /// <summary>
    /// Each type has its own icon in the message box.
    /// </summary>
    public enum CustomMessageBoxMessageTypesEnum
    {
        Error,
        Information,
        Warning,
        Exclamation,
        Question
    }
}
