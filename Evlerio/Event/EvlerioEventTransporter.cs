namespace Evlerio.Event
{
    public class EvlerioEventArgs
    {
        public EvlerioEventArgs()
        {

        }
    }

    /// <summary>
    /// Position and size are stored as given, with no validation, so zero or negative sizes pass
    /// through.
    /// </summary>
    public class EvlerioMouseEventArgs : EvlerioEventArgs
    {
        public int _x;
        public int _y;
        public int _width;
        public int _height;

        public EvlerioMouseEventArgs(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }
    }
}
