namespace GalvoLio.SubTitle
{
    /// <summary>
    /// A scrolling subtitle bar (WindowN or WindowS) as UIControler drives it.
    /// </summary>
    public interface IMovableText
    {
        void Start();
        void Show(bool bShow);
        void Update();
        void ShutDown();
    }
}
