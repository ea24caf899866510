/// <summary>
/// Keeps a running mean without storing the values: adding 5 to a mean of 2 over two values gives
/// (2·2+5)/3 = 3.
/// </summary>
public class TinyMean
{
    private float mean;
    private int count;

    public int Count => count;
    public float Mean => mean;

    public TinyMean()
    {
        mean = 0;
        count = 0;
    }

    public void Add(float newElement)
    {
        count += 1;
        mean = ((mean * (count - 1)) + newElement) / count;
    }
}
