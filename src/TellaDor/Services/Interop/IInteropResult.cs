/*
 * Declares an interop result with a return code, success and interrupt flags, an error group and
 * code, an exception and an untyped payload.
 */
using TellaDor.HUD;
using System;

namespace TellaDor.Services.Interop
{
    public interface IInterOpResult: IToPopupData
    {
        int ReturnCode { get; }
        string Message { get; set; }
        bool HasToInterrupt { get; }
        bool Success { get; }
        Exception InnerException { get; }
        int ErrorGroup { get; set; }
        int ErrorCode { get; set; }
        object PayLoad { get; set; }
    }
}
