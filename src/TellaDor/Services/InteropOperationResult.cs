/*
 * Callback that receives an IInterOpResult for an interop operation.
 */
using UnityEngine;
using TellaDor.Services.Interop;

namespace TellaDor.Services
{
    public delegate void InteropOperationResult(IInterOpResult result);
}
