/* Stand-in for the back-office SOAP client: the server is unreachable, no answer comes back and logs go nowhere. */
void *sendSOAPMessage(const char *request) { return 0; }
void sendLog(const char *serial, const char *hwid, const char *title, const char *message, const char *timeStamp, const char *tag) { }
