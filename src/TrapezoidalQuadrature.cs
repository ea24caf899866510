/// <summary>
/// Integrates sampled y values by the trapezoidal rule. The first Update only records y and adds no
/// area; after that, y 2 followed by 4 with dx 1 adds 3.
/// </summary>
public class TrapezoidalQuadrature
{
    private float y;
    private float lastY;

    private float firstAreaCorrector;

    private float deltaArea;
    public float DeltaArea => deltaArea;

    private float sumArea;
    public float SumArea => sumArea;

    public TrapezoidalQuadrature()
    {
        firstAreaCorrector = 0;
        sumArea = 0;
    }

    public void Update(float newY, float dx)
    {
        lastY = y;
        y = newY;

        deltaArea = (firstAreaCorrector * 0.5f * (lastY + y)) * dx;
        sumArea += deltaArea;
        firstAreaCorrector = 1;
    }
}
