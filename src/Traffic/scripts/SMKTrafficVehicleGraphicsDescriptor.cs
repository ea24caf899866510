/// <summary>
/// The graphics elements of a traffic vehicle of the SMK set (free route characters, cyclists):
/// the same parts as a JALTALOR traffic vehicle's, under the name those prefabs carry.
/// </summary>
public class SMKTrafficVehicleGraphicsDescriptor : JALTALORTrafficVehicleGraphicsDescriptor
{
}
