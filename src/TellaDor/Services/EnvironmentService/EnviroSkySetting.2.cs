using Assets.tellador.CommonTools.Utils;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
}
