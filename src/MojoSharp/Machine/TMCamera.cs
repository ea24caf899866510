/*
 * Switches the scene camera from scripts by forwarding to a camera service. Each change is queued
 * on the main thread.
 */
using MojoSharp.Context;
using TellaDor.Services;
using Zenject;

namespace MojoSharp.Machine
{
    public class TMCamera : Class
    {
        /// <summary>
        /// InjectOptional lets injection succeed when no camera service is bound, and in that case
        /// this field is left null.
        /// </summary>
        [InjectOptional] private IAWSCameraService cameraService;

        public TMCamera(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "int camera", "Set camera view to the desired external camera. Use values within [0, 7] for automotive, [0, 10] for logsim Selrozo, [0, 7] for logsim Still")]
        public void SetExternal()
        {
            // Stack numbers are floating point, and the cast truncates toward zero, so 2.9 selects
            // camera 2.
            int cameraIndex = (int)Stack.PopNumber();
            MainThread.Execute(() =>
            {
                cameraService.SetCamera(TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL, cameraIndex);
            });
        }

        [ClassMethod("void", "", "Set camera to default driving position")]
        public void SetDriving() => MainThread.Execute(() => { cameraService.SetDrivingCamera(); });
    }
}
