namespace nsoftware.ZenviRio
{
    /// <summary>
    /// Named values that UIBinder reads into controls and writes back from them.
    /// </summary>
    public interface IUIData
    {
        object GetData(string name);
        void SetData(string name, object val);
    }
}
