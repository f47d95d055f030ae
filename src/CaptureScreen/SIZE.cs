/*
 * Holds two integer fields, cx and cy, as a plain value struct.
 */
namespace CaptureScreen
{
    public struct SIZE
    {
        public int cx;
        public int cy;
    }
}
