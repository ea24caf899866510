/*
 * Declares the global, disposable output service. It sets wheel vibration and self-aligning
 * torque, FBB dynamic and wheel values, road friction and rugosity, platform position,
 * acceleration and rotation, rumble effects, and gearbox and steering locks. It also changes Babel
 * module parameters and reloads the Babel configuration.
 */
using UnityEngine;
using TellaDor.Services;

namespace TellaDor.Services
{
	public interface IOutputService : System.IDisposable, IGlobalService
	{
		void StartFeelingOutput();
		void SetDefaultFeeling();
		void SetWheelVibration(float intensity);
		void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);
		void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);
		void UpdateRoad(float friction, float rugosity);
		void UpdateSelfAligningTorque(float intensity);
        void PlatformToInitialPosition();
        void SetPlatformAcceleration(Vector3 acceleration);
        void SetPlatformRotation(Vector3 normalizedRotation);
        void RumbleOnSmoothTerrain(float intensity);
        void RumbleOnRoughTerrain(float intensity);
        void RumbleOnStallSituation();
        void RumbleOnIgnitionSituation(float intensity);
        void RumbleBrakePedal(float intensity);
        void StopRumbling();
        void LockGearbox(bool isLocked);
        void LockSteering(bool isLocked);

        /// <summary>
        /// WriteValue accepts either a BabelSignal or a plain signal name, but ReadValue takes only
        /// the name.
        /// </summary>
        void WriteValue(BabelSignal signal, float value);
        void WriteValue(BabelSignal signal, string value);
        void WriteValue(string signal, float value);
        float ReadValue(string signal);
		bool ChangeBabelModuleParameter(int paramIndex, int paramValue);
		bool ReloadBabelConfig(string babelConfigName);
		void CloseBabelAndReloadConfig(string babelConfigName, int touchScreenindex = -1);
	}
}
