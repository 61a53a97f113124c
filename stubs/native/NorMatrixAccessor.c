/*
 * Stand-in for the licence dongle library NorMatrixAccessor.dll (Windows only, not to be had
 * here). It always reports that no dongle is plugged in, so the program runs in its demo mode
 * and every check answers "not ok".
 */
short Init(void) { return 0; }
short Release(void) { return 0; }
short GetNumberOfDongles(void) { return 0; }
short GetData(short dongleNumber, int *data) { return -1; }
int IsSerialNumberOk(short dongleNumber, int *data) { return 0; }
int IsSoftwareOk(short dongleNumber, int *data, char c1, char c2, char c3, char c4) { return 0; }
int IsVersionOk(short dongleNumber, int *data, short version) { return 0; }
int IsAccessible(short dongleNumber) { return 0; }
