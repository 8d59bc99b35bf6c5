// Stand-in for the movie player engine (the ActiveX renderer whose wrapper is AxMDPLib).
// There is no COM here: MDPAxLib's control creates this class directly.
namespace AxMDPLib
{
    public class MDPPlayerEngine
    {
    }
}
