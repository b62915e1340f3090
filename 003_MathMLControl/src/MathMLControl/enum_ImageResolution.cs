/*
 * Image resolutions, 72 to 1200 dpi, numbered 0 to 7 in order.
 */
namespace MathMLControl
{
    public enum enum_ImageResolution
    {
        _72dpi = 0,
        _96dpi = 1,
        _100dpi = 2,
        _120dpi = 3,
        _300dpi = 4,
        _600dpi = 5,
        _900dpi = 6,
        _1200dpi = 7,
        
    }
}
