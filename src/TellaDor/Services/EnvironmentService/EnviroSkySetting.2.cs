using Assets.tellador.CommonTools.Utils;
using EnviroSkyMgmt;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
}
