/* Stand-in for the diagnostic web-service tool: the server is unreachable, no answer comes back. */
void *checkParameters(void) { return 0; }
