/*
 * Lifecycle contract for machine parts: Init, Destroy, and Log returning messages as strings.
 */
using System.Collections.Generic;

namespace MojoSharp.Machine
{
    public interface IVirtualMachineComponent
    {
        void Init();

        void Destroy();

        List<string> Log();
    }
}
