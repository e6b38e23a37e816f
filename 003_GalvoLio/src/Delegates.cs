namespace MoreFound.Tool
{
    /// <summary>
    /// Typed delegates for Dispatcher.Invoke calls that pass one argument.
    /// </summary>
    public delegate void FuncBool(bool value);

    public delegate void ObjectFunc(object value);
}
