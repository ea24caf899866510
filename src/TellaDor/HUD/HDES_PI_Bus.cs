/*
 * Bus panel selectables for stop-requested and upload-requested, each for common and for
 * handicapped, plus one that releases requests.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Bus : AbstractHComponentDescriptor
    {
        public Selectable StopRequestedForCommonSelectable;
        public Selectable StopRequestedForHandicappedSelectable;
        public Selectable UploadRequestedForCommonSelectable;
        public Selectable UploadRequestedForHandicappedSelectable;
        public Selectable ReleaseRequestsSelectable;
    }
}
