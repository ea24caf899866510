/*
 * Declares an initializer that takes either an object descriptor or a cargo-moved notification
 * mode.
 */
using TellaDor.Cargo;

namespace Tellador.DynamicObject.Descriptors
{
    public interface IDynamicObjectInitializer 
    {
        void Initialize(BaseDynamicObjectDescriptor descriptor);
        void Initialize(CargoMovedNotificationMode notificationMode);
    }
}
