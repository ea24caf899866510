namespace TellaDor.Services.SimFleet
{
}
