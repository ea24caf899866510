/*
 * Abstract PlayMaker action base that requires subclasses to implement a parameterless
 * ResolveDependencies method.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.Exceptions;
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class SMKBaseFsmStateAction : FsmStateAction
	{
		abstract public void ResolveDependencies();
        
	}
}
