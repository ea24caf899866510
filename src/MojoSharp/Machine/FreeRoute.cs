/*
 * Exposes free routes and their moving entities to scripts through the optionally injected
 * FreeRouteRuntimeManager. Every method pops its arguments from the shared Stack, last parameter
 * first, and passes the route name to the manager; getters push the manager's answer back as the
 * call's return value. Commands that change playback, entities, gizmos and forced speed run
 * through MainThread, while most other setters and getters call the manager directly on the script
 * thread. Play and the two distance getters block the script until their main-thread work has run,
 * and SetRouteAcceleration pauses for one frame's length.
 */
using System.Collections;
using MojoSharp.Context;
using MojoSharp.Machine;
using UnityEngine;
using Zenject;
using RouteCreator;
using MojoSharp.Utils;

namespace MojoSharp.Machine
{
    public class FreeRoute : Class
    {
        /// <summary>
        /// Optional, so it may be null when no runtime manager is bound; Initialize registers this
        /// handler with it only when it is present.
        /// </summary>
        [InjectOptional] private FreeRouteRuntimeManager _frRuntimeManager;
        /// <summary>
        /// Set by the first Initialize call whether or not a manager was present, so registration
        /// is attempted at most once.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// [Inject] makes Zenject call this after filling the injected fields, so _frRuntimeManager
        /// is already set when it is checked.
        /// </summary>
        [Inject]
        public void Initialize()
        {
            if (ObjectUtil.IsNotNull(_frRuntimeManager) && !_initialized)
            {
                _frRuntimeManager.mojoHandlerRef = this;
            }
            // Because this runs even when the manager is absent, a later Initialize call never
            // registers, even if a manager is bound by then.
            _initialized = true;
        }

        public FreeRoute(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string routeName", "Play the free route")]
        public void Play()
        {
            // The collider stack reset, when a handler is attached, runs on the script thread
            // before the route name is popped and before playback is queued.
            _frRuntimeManager.resetColliderStack?.Invoke();
            var routeName = Stack.PopString();

            // played is captured by the lambda; the main thread sets it after PlayRoute returns,
            // and WaitUntilTrue, passed the frame length in milliseconds, holds the script here
            // until then, so the next script command sees the route already started.
            bool played = false;
            MainThread.Execute(()=>
            {
                _frRuntimeManager.PlayRoute(routeName);
                played = true;
            });
            ThreadUtils.WaitUntilTrue(ref played, DeltaTime);
        }

        [ClassMethod("void", "string routeName", "Stops the free route. Entity freezed")]
        public void Stop()
        {
            var routeName = Stack.PopString();
            // Stop, Resume and Reset queue their manager call on MainThread and, unlike Play, have
            // no wait on a completion flag.
            MainThread.Execute(()=>_frRuntimeManager.StopRoute(routeName));
        }
        
        [ClassMethod("void", "string routeName", "Resumes the free route. Freezed entity starts moving once again. If the route was not previously stopped it has no impact")]
        public void Resume()
        {
            var routeName = Stack.PopString();
            MainThread.Execute(()=>_frRuntimeManager.ResumeRoute(routeName));
        }
        
        [ClassMethod("void", "string routeName", "Entity back to the start and set route ready to be played")]
        public void Reset()
        {
            var routeName = Stack.PopString();
            MainThread.Execute(()=>_frRuntimeManager.ResetRoute(routeName));
        }
        
        [ClassMethod("bool", "string routeName", "Get if free route is running")]
        public void IsPlaying()
        {
            var routeName = Stack.PopString();
            // Read straight from the manager on the script thread, not through MainThread, and
            // pushed as the bool return.
            bool isPlaying = _frRuntimeManager.IsPlaying(routeName);
 
            Stack.Push(isPlaying);
        }
        
        [ClassMethod("void", "string routeName, bool enable", "Set entity enabled", HideMethod = true)]
        public void Enable()
        {
            // The last parameter is on top of the stack, so enable comes off before routeName;
            // every two-argument method here follows the same order.
            var enable = Stack.PopBoolean();
            var routeName = Stack.PopString();
            MainThread.Execute(() => _frRuntimeManager.Enable(routeName, enable));
        }
        
        [ClassMethod("void", "string routeName",
            "Terminate the execution of target route's script.")]
        public void Kill()
        {
            var routeName = Stack.PopString();
            MainThread.Execute(() => _frRuntimeManager.Kill(routeName));
        }
        
        [ClassMethod("string", "string routeName", "Get the character of the free route")]
        public void GetEntity()
        {
            var routeName = Stack.PopString();
            // The entity comes back as a string, the same form SetEntity accepts.
            var entity = _frRuntimeManager.GetEntitiy(routeName);
            
            Stack.Push(entity);
        }
 
        [ClassMethod("void", "string routeName, string entity", "Set an entity to a free route")]
        public void SetEntity()
        {
            var entity = Stack.PopString();
            var routeName = Stack.PopString();
            
            MainThread.Execute(()=>_frRuntimeManager.SetEntity(routeName, entity));

        }

        [ClassMethod("float", "string routeName", "Get entity's initial speed")]
        public void GetInitialSpeed()
        {
            var routeName = Stack.PopString();
   
            var initSpeed = _frRuntimeManager.GetInitialSpeed(routeName);

            Stack.Push(initSpeed);
        }

        [ClassMethod("void", "string routeName, float initialSpeed",
            "Set entity's initial speed. Need forced speed mode set to false for the initial speed to take place.")]
        public void SetInitialSpeed()
        {
            var initSpeed = Stack.PopNumber();
            var routeName = Stack.PopString();

            // Stored directly on the script thread; per the method's description, it only takes
            // effect while forced speed mode is off, which SetRouteIsForcedSpeed controls.
            _frRuntimeManager.SetInititalSpeed(routeName,initSpeed);
        }

        [ClassMethod("bool", "string routeName", "Get if route loops")]
        public void GetLoop()
        {
            var routeName = Stack.PopString();
            var loop = _frRuntimeManager.GetLoop(routeName);
            
            Stack.Push(loop);
        }
 
        [ClassMethod("void", "string routeName, bool loop", "Set if route loops")]
        public void SetLoop()
        {
            var loop = Stack.PopBoolean();
            var routeName = Stack.PopString();
            
            _frRuntimeManager.SetLoop(routeName, loop);
        }
        
        [ClassMethod("void", "string routeName, bool gismosActive", "Set if gizmos that show that the entity is the objective to chase are active")]
        public void SetChaseGizmos()
        {
            var gizmosActive = Stack.PopBoolean();
            var routeName = Stack.PopString();
            // Gizmo visibility changes go through MainThread, unlike the light setters that
            // follow.
            MainThread.Execute(() => _frRuntimeManager.SetChasedGizmosActive(routeName, gizmosActive));
        }

        [ClassMethod("void", "string routeName, bool lights", "Set the lights status to the entity")]
        public void SetRouteLights()
        {
            var lights = Stack.PopBoolean();
            var routeName = Stack.PopString();
            // Light, blinker, backwards and forced-speed flags are set directly on the script
            // thread, with no frame wait.
            _frRuntimeManager.SetRouteLights(routeName,lights);
        }
        
        [ClassMethod("void", "string routeName, int lights",
            "Set the entity's blinker status: 0: off, 1: left, 2: right, 3: warning")]
        public void SetRouteBlinkers()
        {
            // The number is truncated toward zero before use, so 2.7 selects 2 (right in the
            // description's numbering) and 3.9 selects 3 (warning); values outside 0 to 3 are
            // passed on unchanged.
            var blinkerStatus = (int)Stack.PopNumber();
            var routeName = Stack.PopString();
            _frRuntimeManager.SetRouteBlinkerLights(routeName,blinkerStatus);
        }
        
        [ClassMethod("void", "string routeName, bool lights", "Set the backwards lights status to the entity")]
        public void SetRouteBackwardsLights()
        {
            var lights = Stack.PopBoolean();
            var routeName = Stack.PopString();
            _frRuntimeManager.SetRouteBackwardsLights(routeName,lights);
        }

        [ClassMethod("void", "string routeName, bool backwards", "Set if the entity is moving backwards")]
        public void SetRouteBackwards()
        {
            var isBack = Stack.PopBoolean();
            var routeName = Stack.PopString();
            _frRuntimeManager.SetRouteBackwards(routeName,isBack);
        }

        [ClassMethod("void", "string routeName, bool isForcedSpeed", "Set if the entity is moving with forced speed")]
        public void SetRouteIsForcedSpeed()
        {
            var isForced = Stack.PopBoolean();
            var routeName = Stack.PopString();
            // This flag decides which speed settings apply: per the descriptions, forced speed
            // uses SetRouteForcedSpeed's value, while initial speed, max speed, acceleration and
            // braking need it set to false.
            _frRuntimeManager.SetRouteIsForcedSpeed(routeName,isForced);
        }

        [ClassMethod("void", "string routeName, float speed", "Set the forced speed value. Entity will move to this speed if forcedSpeed is set to true")]
        public void SetRouteForcedSpeed()
        {
            var forcedSpeed = Stack.PopNumber();
            var routeName = Stack.PopString();
            // The target speed is applied on the main thread, while the forced-speed flag itself
            // is set directly on the script thread.
            MainThread.Execute(() => _frRuntimeManager.SetRouteToForcedSpeed(routeName, forcedSpeed));
        }

        [ClassMethod("void", "string routeName, float speed", "Set the entity's maximum speed can reach. Need forced speed mode set to false for the maximum speed limitation to take place")]
        public void SetRouteMaxSpeed()
        {
            var max = Stack.PopNumber();
            var routeName = Stack.PopString();
            // Max speed, acceleration and brake intensity are set directly on the script thread
            // and, per their descriptions, only apply when forced speed mode is off.
            _frRuntimeManager.SetRouteMaxSpeed(routeName,max);
        }

        [ClassMethod("void", "string routeName, float accel", "Set the entity's acceleration. Need forced speed mode set to false for the acceleration to take place")]
        public void SetRouteAcceleration()
        {
            var newAccel = Stack.PopNumber();
            var routeName = Stack.PopString();
            _frRuntimeManager.SetRouteAcceleration(routeName,newAccel);
            // After setting the acceleration, the script thread sleeps for one frame's length in
            // milliseconds before the next command runs.
            WaitUntilNextFrame();
        }

        [ClassMethod("void", "string routeName, int breakIntensity", "Set the entity's brake intensity. Need forced speed mode set to false for the brake effect to take place")]
        public void SetRouteBrakeIntensity()
        {
            // Brake intensity is truncated to an int, so 1.8 becomes 1.
            var brake = (int)Stack.PopNumber();
            var routeName = Stack.PopString();
            _frRuntimeManager.SetRouteBrakeIntensity(routeName,brake);
        }

        [ClassMethod("void", "string routeName", "Set route settings to initial loaded values")]
        public void ResetRouteToSavedSettings()
        {
            var routeName = Stack.PopString();
            // Per the description, this restores the settings changed by the setters above to
            // their loaded values; it runs on the script thread.
            _frRuntimeManager.ResetRouteToSavedSettings(routeName);
        }
        
        [ClassMethod("bool", "string routeName", "Get if entity's instant lights are set")]
        public void GetEntityLights()
        {
            var routeName = Stack.PopString();
            var hasLights = _frRuntimeManager.GetEntityLights(routeName);
            Stack.Push(hasLights);
        }
        
        [ClassMethod("int", "string routeName", "Get the entity's blinker status: 0: off, 1: left, 2: right, 3: warning")]
        public void GetEntityBlinkers()
        {
            var routeName = Stack.PopString();
            var blinkerStatus = _frRuntimeManager.GetEntityBlinkerLights(routeName);
            // The manager's blinker value is pushed using the same 0 to 3 numbering that
            // SetRouteBlinkers accepts.
            Stack.Push(blinkerStatus);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's backwards lights are on")]
        public void GetEntityBackwardsLights()
        {
            var routeName = Stack.PopString();
            var hasBackwardsLights = _frRuntimeManager.GetEntityBackwardsLights(routeName);
            Stack.Push(hasBackwardsLights);
        }

        [ClassMethod("bool", "string routeName", "Get if entity's is backwards")]
        public void GetEntityBackwards()
        {
            var routeName = Stack.PopString();
            var isBackwards = _frRuntimeManager.GetEntityBackwards(routeName);
            Stack.Push(isBackwards);
        }
        
        [ClassMethod("bool", "string routeName", "Get if entity's is in forced speed mode")]
        public void GetEntityIsForcedSpeed()
        {
            var routeName = Stack.PopString();
            var isForcedSpeed = _frRuntimeManager.GetEntityIsForcedSpeed(routeName);
            Stack.Push(isForcedSpeed);
        }
        
        [ClassMethod("float", "string routeName", "Get entity's instant speed")]
        public void GetEntitySpeed()
        {
            var routeName = Stack.PopString();
            var speed = _frRuntimeManager.GetEntitySpeed(routeName);
            Stack.Push(speed);
        }
        
        [ClassMethod("float", "string routeName", "Get entity's max speed for the current section")]
        public void GetEntityMaxSpeed()
        {
            var routeName = Stack.PopString();
            // Per the description, this is the limit for the entity's current route section, so
            // the value can change as the entity moves.
            var maxSpeed = _frRuntimeManager.getEntityMaxSpeed(routeName);
            Stack.Push(maxSpeed);
        }
        [ClassMethod("float", "string routeName", "Get entity's instant acceleration")]
        public void GetEntityAccel()
        {
            var routeName = Stack.PopString();
            var accel = _frRuntimeManager.GetEntityAccel(routeName);
            Stack.Push(accel);
        }

        [ClassMethod("float", "string routeName", "Get entity's instant brake intensity")]
        public void GetEntityBrakeIntensity()
        {
            var routeName = Stack.PopString();
            var brakeI = _frRuntimeManager.GetEntityBrakeIntensity(routeName);
            Stack.Push(brakeI);
        }

        [ClassMethod("bool", "string routeName", "Get if the entity is in a passive node", HideMethod = true)]
        public void GetEntityIsPassive()
        {
            var routeName = Stack.PopString();
            var isPassive = _frRuntimeManager.GetEntityIsPasive(routeName);
            Stack.Push(isPassive);
        }
        
        [ClassMethod("bool", "string routeName", "Get if entity's has Collided")]
        public void GetEntityHasCollided()
        {
            var routeName = Stack.PopString();
            var hasCollided = _frRuntimeManager.GetEntityHasCollided(routeName);
            Stack.Push(hasCollided);
        }

        [ClassMethod("float", "string routeName", "Get the distance to the user vehicle")]
        public void GetDistanceToUserVehicle()
        {
            var routeName = Stack.PopString();
                
            // Starts at 0 and is overwritten inside the lambda; the wait below keeps the push from
            // happening before the main thread has stored the distance.
            float distance = 0;
            
            bool distanceRetrieved = false;
            MainThread.Execute(() =>
            {
                distance = _frRuntimeManager.GetDistanceToUserVehicle(routeName);
                distanceRetrieved = true;
            });
            // Same wait pattern as Play: the flag is set only after the distance is stored, so the
            // value pushed is the main thread's result.
            ThreadUtils.WaitUntilTrue(ref distanceRetrieved, DeltaTime);
            
            Stack.Push(distance);
        }
        
        [ClassMethod("float", "string routeName", "Get the forward distance to the user vehicle")]
        public void GetOvertakeDistance()
        {
            var routeName = Stack.PopString();
            // Same pattern as GetDistanceToUserVehicle, but the manager's GetOvertakeDistance
            // gives the forward distance, per the description.
            float distance = 0;
            
            bool distanceRetrieved = false;
            MainThread.Execute(() =>
            {
                distance = _frRuntimeManager.GetOvertakeDistance (routeName);
                distanceRetrieved = true;
            });
            ThreadUtils.WaitUntilTrue(ref distanceRetrieved, DeltaTime);
            
            Stack.Push(distance);
        }
    }
}
