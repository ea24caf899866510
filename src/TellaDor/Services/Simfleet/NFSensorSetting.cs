using UnityEngine;

namespace TellaDor.Services.SimFleet
{
}
