/*
 * Base for PlayMaker actions that get an IConfiguration through Zenject property injection.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class BaseConfigurationAction : FsmStateAction
    {
        [Inject]
        protected IConfiguration Configuration { get; set; }
    }
}
