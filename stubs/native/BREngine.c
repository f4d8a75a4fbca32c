/* Stand-in for BREngine.dll, the maker's native engine (serial check and notification helper),
   which can't be had here. The serial check always refuses: no key, date or setting passes it. */
int CheckSerial(const unsigned char *key, const unsigned char *serial) { return 0; }
int BRInit(const unsigned char *key, const unsigned char *data) { return 0; }
