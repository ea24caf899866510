/* Stand-in for the Babel host driver (wheel, pedals, force feedback, motion platform): no board is connected. */
#include <stdlib.h>
#include <string.h>

static char *copy(const char *s) { char *r = malloc(strlen(s) + 1); if (r) strcpy(r, s); return r; }

int start_SMKBabel(void) { return -2; }  /* SocketError: no board answers */
int start_SMKBabel2(const char *base, const char *def, const char *local) { return -2; }
int close_SMKBabel(void) { return 0; }
int getStatus_SMKBabel(void) { return 0; }
char *getLastCommError_SMKBabel(void) { return copy("SMKBABEL: no device connected"); }
float getValue_SMKBabel(const char *signal) { return 0.0f; }
int setValue_SMKBabel(const char *signal, float value) { return 0; }
int setValueChar_SMKBabel(const char *signal, const char *text) { return 0; }
float getAIValueForCalibration_SMKBabel(const char *signal) { return 0.0f; }
int setModuleParameter_SMKBabel(int index, int value) { return 0; }
/* declared twice in C#: (name) and (name, a, b); the extra float registers are ignored. */
int setCalibration_SMKBabel(const char *signal, float a, float b) { return -1; }
int FFB_getStatus(void) { return 0; }
void FFB_setStrongness(float v) { }
void FFB_setSpeed(float v) { }
void FFB_setActive(int v) { }
void FFB_setLock(int v) { }
void FFB_setVehicleStarted(int v) { }
void FFB_updateWheelParameters(float l, float r, float type) { }
void FFB_updateRoadParameters(float friction, float rugosity) { }
void FFB_updateDynamicParameters(float speed, float ll, float ls, float rl, float rs) { }
int MP_sendCommand(int command) { return -1; }
void MP_updateDynamicParameters(float f, float l, float x, float y, float z) { }
void MP_updateMotionParameters(int opt, int type, float speed, float acc, float f, float l) { }
void MP_playRumble(int n, float intensity) { }
void MP_updateLiveParameter(int index, float value) { }
void MP_stopRumble(void) { }
