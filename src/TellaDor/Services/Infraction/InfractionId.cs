using TellaDor.Services;

namespace TellaDor.Services.Infraction
{
}
