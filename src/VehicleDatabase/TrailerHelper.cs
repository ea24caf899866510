using VehicleDatabase.DataModel;

namespace VehicleDatabase
{
    /// <summary>
    /// Wrap the Trailer class to manage its components
    /// </summary>
    public class TrailerHelper : VehicleHelper
    {
        public Trailer Trailer { get; private set;}

        /// <summary>
        /// If the id is missing, both Trailer and item are left null.
        /// </summary>
        public override void Init(UserData userData, int id)
        {
            Trailer = userData.trailers.GetById(id);
            item = Trailer;
        }
    }
}
