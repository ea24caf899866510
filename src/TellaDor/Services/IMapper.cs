namespace TellaDor.Services
{
    /// <summary>
    /// Maps device buttons onto input actions: Initilize gives it the input service, and MapCheck
    /// checks the buttons and raises the mapped actions.
    /// </summary>
    public interface IMapper
    {
        void Initilize(IInputService inputService);
        void MapCheck();
    }
}
