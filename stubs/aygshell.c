/* Stand-in for aygshell.dll, the device shell: the device lock that CASScriptExec's lock
 * command asks for is written to $STUBS_LOG (stderr when unset). */
void StubLog(const char *fmt, ...);

void *SHDeviceLockAndPrompt(void)
{
    StubLog("device lock");
    return 0;
}
