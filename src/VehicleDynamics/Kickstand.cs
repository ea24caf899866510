/*
 * Holds whether the kickstand is down; it starts false and changes only through Mount.
 */
namespace VehicleDynamics
{
    public class Kickstand : IKickstand
    {
        public Kickstand()
        {
            IsMounted = false;
        }
        public bool IsMounted { get; private set; }

        public void Mount(bool isMounted)
        {
            IsMounted = isMounted;
        }
        
    }
}
