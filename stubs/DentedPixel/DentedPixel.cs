// Stand-in for the DentedPixel (LeanTween) library: only its namespace, which src names in a using but never calls.
namespace DentedPixel
{
    internal class Namespace
    {
    }
}
