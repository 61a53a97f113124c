/*
 * Stand-in for the Windows user32.dll, of which the program calls only SendMessage to switch a
 * control's redrawing off and on. Mono has no user32, and its controls need no such message, so
 * this does nothing and returns 0.
 */
int SendMessage(void *hWnd, int wMsg, int wParam, int lParam) { return 0; }
