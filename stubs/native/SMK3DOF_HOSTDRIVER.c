/* Stand-in for the 3-DOF motion platform host driver: no platform is connected. */
#include <stdlib.h>
#include <string.h>

static char *copy(const char *s) { char *r = malloc(strlen(s) + 1); if (r) strcpy(r, s); return r; }

int start_SMK3DOF(void) { return -2; }  /* SocketError: no platform answers */
void sendCommand_SMK3DOF(int command, int platform) { }
void updateMotionParameters_SMK3DOF(int opt, int type, float speed, float acc, int platform) { }
void updateMotion_SMK3DOF(float fp, float lp, float x, float y, float z) { }
void updateRumble_SMK3DOF(int mode, float freq, float intensity) { }
void playRumble_SMK3DOF(int n, float intensity) { }
void stopRumble_SMK3DOF(void) { }
float getBaseSpeed_SMK3DOF(int platform) { return 0.0f; }
float getBaseAccelerationCurve_SMK3DOF(int platform) { return 0.0f; }
float getAxisPosition_SMK3DOF(int axis, int platform) { return 0.0f; }
int getMotionType_SMK3DOF(int platform) { return 0; }
float getRumbleFreq_SMK3DOF(int platform) { return 0.0f; }
float getRumbleIntensity_SMK3DOF(int platform) { return 0.0f; }
int getRumbleMode_SMK3DOF(int platform) { return 0; }
int getStatus_SMK3DOF(int platform) { return 0; }
int getOptimizationType_SMK3DOF(int platform) { return 0; }
int close_SMK3DOF(void) { return 0; }
char *getLastCommError_SMK3DOF(void) { return copy("SMK3DOF: no platform connected"); }
