namespace Behave.Assets
{
    /// <summary>
    /// Editor state that the library's caller attaches to an asset; it is told of each change that
    /// marks the asset dirty.
    /// </summary>
    internal interface IEditorData
    {
        void OnChange(Asset asset);
    }
}
