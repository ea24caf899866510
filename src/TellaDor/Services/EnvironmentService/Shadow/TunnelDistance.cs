namespace TellaDor.Services.EnvironmentService.Shadow
{
}
