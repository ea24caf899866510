// Stand-in for System.Windows.Forms (a Windows-only GUI library): only the Screen type that src names; no monitors are reported.
namespace System.Windows.Forms
{
    public sealed class Screen
    {
    }
}
