/* Stand-in for the D-BOX motion wrapper: no motion system is present, every call fails or does nothing. */
int Initialize(const char *appKey) { return 0; }
void Terminate(void) { }
int Open(void) { return 0; }
void Close(void) { }
void SetConfig(void *config) { }
void Start(void) { }
void Stop(void) { }
void SendTelemetry(void *telemetry) { }
void EngineStart(void) { }
void EngineStop(void) { }
void Bang(float intensity, float direction) { }
int GetLastResult(void) { return -1; }
void *GetLog(void) { return 0; }
void ClearLog(void) { }
