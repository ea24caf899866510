/*
 * ScriptableObject asset that holds an editable list of InfractionId values.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Configuration;

namespace TellaDor.Services.Infraction
{
    public class InfractionFilter : ScriptableObject
    {
        public List<InfractionId> ApplicableInfractions;
    }
}
