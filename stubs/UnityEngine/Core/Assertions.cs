// Stand-in for UnityEngine.Assertions: the namespace that files of src/ name in a using (none of its checks is called).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
