/* Stand-in for the two Windows calls that the alert sender makes (kernel32 GetConsoleWindow,
 * user32 ShowWindow), which Mono on Linux lacks. There is no console window to hide: the first
 * gives no window and the second does nothing. Built by 004's csproj as libwin32.so; the
 * program's config maps kernel32.dll and user32.dll to it. */
void *GetConsoleWindow(void)
{
    return 0;
}

int ShowWindow(void *window, int command)
{
    return 0;
}
