/* Stand-in for WANGPRSLib.dll, the GSM/WAN module of the device.
 * Module info, IMEI, IMSI, number, SIM PIN, signal and operators come from wan_module.txt beside
 * this library. SMS sent are appended as "address<TAB>text" to $WAN_SMS_OUTBOX (else logged);
 * SMS received are taken in order from $WAN_SMS_INBOX, same format. A line break inside a text
 * stands as "\n" in those files. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

void StubLog(const char *fmt, ...);
void *CreateEvent(void *attributes, int manual, int initial, const char *name);
int EventModify(void *handle, int what);
int CloseHandle(void *handle);

#define WAN_ERROR_SUCCESS 0
#define WAN_ERROR_BADPARAM 2
#define WAN_ERROR_FAIL 5
#define WAN_ERROR_ILLEGAL_HANDLE 6
#define WAN_ERROR_INCORRECT_PASSWORD 7
#define WAN_ERROR_MODULE_NOT_READY 8
#define WAN_ERROR_MORE_OPERATOR 9
#define WAN_ERROR_NOMAIL 10
#define POWER_ON 1
#define POWER_OFF 2
#define MAX_OPERATORS 16
#define EVENT_RESET 2
#define EVENT_SET 3

typedef struct { char longName[32], shortName[16], numName[16]; } OperatorInfo;
typedef struct { char vendor[128], name[128], revision[128]; } ModuleInfo;
typedef struct { int min, max, strength; } Rssi;
typedef struct { int type; char address[256]; } SmsAddress;
typedef struct { short year, month, dayOfWeek, day, hour, minute, second, milliseconds; } SystemTime;
typedef struct { int size, state, error; char deviceType[17], deviceName[129]; int wanStatus; } RasConnStatus;

static struct {
    int loaded;
    char vendor[128], name[128], revision[128], imei[128], imsi[256], number[256], pin[128], smsc[256];
    int pinLock, rssi, operatorCount;
    OperatorInfo operators[MAX_OPERATORS];
} settings;

static int power = POWER_OFF, pinCounter = 3, simUnlocked, connectionMode = 1, current;
static int rasSet, rasConnected, smsOpen, messageId;
static void *smsEvent;
static char rasEntry[32];

static void LoadSettings(void)
{
    Dl_info info;
    char path[4096], line[512];
    if (settings.loaded || !dladdr((void *)LoadSettings, &info))
        return;
    settings.loaded = 1;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    snprintf(line, sizeof line, "%s/wan_module.txt", dirname(path));
    FILE *f = fopen(line, "r");
    while (f && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *value = strchr(line, '=');
        if (!value)
            continue;
        *value++ = 0;
#define TEXT(key) if (!strcmp(line, #key)) snprintf(settings.key, sizeof settings.key, "%s", value);
        TEXT(vendor) TEXT(name) TEXT(revision) TEXT(imei) TEXT(imsi) TEXT(number) TEXT(pin) TEXT(smsc)
        if (!strcmp(line, "pin_lock"))
            settings.pinLock = atoi(value);
        if (!strcmp(line, "rssi"))
            settings.rssi = atoi(value);
        if (!strcmp(line, "operator") && settings.operatorCount < MAX_OPERATORS) {
            OperatorInfo *op = &settings.operators[settings.operatorCount++];
            memset(op, 0, sizeof *op);
            sscanf(value, "%31[^,],%15[^,],%15s", op->longName, op->shortName, op->numName);
        }
    }
    if (f)
        fclose(f);
}

/* Everything but the power switch needs the module on. */
#define NEED_POWER() do { LoadSettings(); if (power != POWER_ON) return WAN_ERROR_MODULE_NOT_READY; } while (0)

int WANGetPowerStatus(int *state) { *state = power; return WAN_ERROR_SUCCESS; }

int WANSetPowerStatus(int state)
{
    if (state != POWER_ON && state != POWER_OFF)
        return WAN_ERROR_BADPARAM;
    power = state;
    StubLog("GSM module power %s", state == POWER_ON ? "on" : "off");
    return WAN_ERROR_SUCCESS;
}

/* ---- SIM ---- */
static int sim;
int WANSIMInitialize(void **handle) { NEED_POWER(); *handle = &sim; return WAN_ERROR_SUCCESS; }
int WANSIMDeInitialize(void *handle) { return handle == &sim ? WAN_ERROR_SUCCESS : WAN_ERROR_ILLEGAL_HANDLE; }

int WANSIMGetPhoneLockedState(void *handle, int *state)
{
    NEED_POWER();
    *state = !settings.pinLock || simUnlocked ? 0 : pinCounter > 0 ? 1 : 2;
    return WAN_ERROR_SUCCESS;
}

int WANSIMGetPINCounter(void *handle, int *count) { NEED_POWER(); *count = pinCounter; return WAN_ERROR_SUCCESS; }

static int CheckPin(const char *password)
{
    if (strcmp(password, settings.pin)) {
        if (pinCounter > 0)
            pinCounter--;
        return 0;
    }
    pinCounter = 3;
    return 1;
}

int WANSIMUnLockPhone(void *handle, const char *password1, const char *password2)
{
    NEED_POWER();
    if (!CheckPin(password1))
        return WAN_ERROR_INCORRECT_PASSWORD;
    simUnlocked = 1;
    return WAN_ERROR_SUCCESS;
}

int WANSIMChangeLockingPassword(void *handle, int facility, const char *oldPassword, const char *newPassword)
{
    NEED_POWER();
    if (!CheckPin(oldPassword))
        return WAN_ERROR_INCORRECT_PASSWORD;
    snprintf(settings.pin, sizeof settings.pin, "%s", newPassword);
    return WAN_ERROR_SUCCESS;
}

int WANSIMSetLockingStatus(void *handle, int facility, const char *password, int enable)
{
    NEED_POWER();
    if (!CheckPin(password))
        return WAN_ERROR_INCORRECT_PASSWORD;
    settings.pinLock = enable;
    return WAN_ERROR_SUCCESS;
}

int WANSIMGetLockingStatus(void *handle, int facility, const char *password, int *enabled)
{
    NEED_POWER();
    if (!CheckPin(password))
        return WAN_ERROR_INCORRECT_PASSWORD;
    *enabled = settings.pinLock;
    return WAN_ERROR_SUCCESS;
}

/* ---- module information ---- */
int WANGetModuleInfo(ModuleInfo *info)
{
    NEED_POWER();
    memset(info, 0, sizeof *info);
    strcpy(info->vendor, settings.vendor);
    strcpy(info->name, settings.name);
    strcpy(info->revision, settings.revision);
    return WAN_ERROR_SUCCESS;
}

static int CopyText(const char *text, char *buffer, int *length)
{
    int size = (int)strlen(text);
    if (size >= *length)
        return WAN_ERROR_BADPARAM;
    memcpy(buffer, text, size + 1);
    *length = size;
    return WAN_ERROR_SUCCESS;
}

int WANGetIMEI(char *buffer, int *length) { NEED_POWER(); return CopyText(settings.imei, buffer, length); }
int WANGetIMSI(char *buffer, int *length) { NEED_POWER(); return CopyText(settings.imsi, buffer, length); }
int WANGetTelNum(char *buffer, int *length) { NEED_POWER(); return CopyText(settings.number, buffer, length); }

int WANGetRSSI(Rssi *rssi)
{
    NEED_POWER();
    rssi->min = -113;
    rssi->max = -51;
    rssi->strength = settings.rssi;
    return WAN_ERROR_SUCCESS;
}

/* ---- operators ---- */
int WANGetOperatorList(OperatorInfo *list, int max, int *count)
{
    NEED_POWER();
    *count = settings.operatorCount;
    memcpy(list, settings.operators, sizeof(OperatorInfo) * (max < *count ? max : *count));
    return *count > max ? WAN_ERROR_MORE_OPERATOR : WAN_ERROR_SUCCESS;
}

int WANGetOperatorConnectionMode(int *mode) { NEED_POWER(); *mode = connectionMode; return WAN_ERROR_SUCCESS; }

int WANSetOperatorConnectionMode(int mode, OperatorInfo *op)
{
    NEED_POWER();
    if (mode < 1 || mode > 4)
        return WAN_ERROR_BADPARAM;
    if (mode == 2 || mode == 3) {
        int i = 0;
        while (i < settings.operatorCount && strcmp(settings.operators[i].numName, op->numName))
            i++;
        if (i == settings.operatorCount)
            return WAN_ERROR_FAIL;
        current = i;
    }
    connectionMode = mode;
    return WAN_ERROR_SUCCESS;
}

int WANGetCurrentOperator(OperatorInfo *op, int *status)
{
    NEED_POWER();
    if (!settings.operatorCount)
        return WAN_ERROR_FAIL;
    *op = settings.operators[current];
    *status = rasConnected ? 3 : 2; /* GPRS attached : GPRS available */
    return WAN_ERROR_SUCCESS;
}

int WANGetCurrentOperatorID(OperatorInfo *op, int *status) { return WANGetCurrentOperator(op, status); }

/* ---- RAS dial-up ---- */
int WANSetRASSetting(const char *entry, const char *number, const char *apn)
{
    NEED_POWER();
    snprintf(rasEntry, sizeof rasEntry, "%s", entry);
    rasSet = 1;
    return WAN_ERROR_SUCCESS;
}

int WANSetRASSettingEx(const char *entry, const char *number, const char *apn, const char *login, const char *password, int auth)
{
    return WANSetRASSetting(entry, number, apn);
}

static int rasConnection;
int WANRASConnect(int *result, void *dialParams, unsigned notifierType, void *notifier, void **connection)
{
    NEED_POWER();
    if (!rasSet)
        return WAN_ERROR_FAIL;
    rasConnected = 1;
    *result = 0;
    *connection = &rasConnection;
    StubLog("RAS connect %s", rasEntry);
    return WAN_ERROR_SUCCESS;
}

int WANRASDisConnect(int *result, void *connection)
{
    if (connection != &rasConnection)
        return WAN_ERROR_ILLEGAL_HANDLE;
    rasConnected = 0;
    *result = 0;
    StubLog("RAS disconnect %s", rasEntry);
    return WAN_ERROR_SUCCESS;
}

int WANRASGetConnectStatus(void *connection, RasConnStatus *status)
{
    if (connection != &rasConnection)
        return WAN_ERROR_ILLEGAL_HANDLE;
    status->state = rasConnected ? 0x2000 : 0x2001; /* RASCS_Connected : RASCS_Disconnected */
    status->error = 0;
    strcpy(status->deviceType, "GPRS");
    snprintf(status->deviceName, sizeof status->deviceName, "%s", settings.name);
    status->wanStatus = rasConnected ? 3 : 2;
    return WAN_ERROR_SUCCESS;
}

/* ---- SMS ---- */
static int smsHandle;

/* Counts the inbox's messages; with take set, also removes the first into address and text. */
static int Inbox(int take, char *address, char *text, int textSize)
{
    const char *path = getenv("WAN_SMS_INBOX");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[4096];
    int count = 0;
    char *rest = NULL;
    size_t restSize = 0;
    FILE *out = NULL;
    if (!f)
        return 0;
    if (take)
        out = open_memstream(&rest, &restSize);
    while (fgets(line, sizeof line, f)) {
        if (line[0] == '\n')
            continue;
        if (take && count == 0) {
            line[strcspn(line, "\r\n")] = 0;
            char *tab = strchr(line, '\t');
            if (tab)
                *tab++ = 0;
            snprintf(address, 256, "%.255s", line);
            int n = 0;
            for (char *p = tab ? tab : ""; *p && n < textSize - 1; p++)
                text[n++] = p[0] == '\\' && p[1] == 'n' ? (p++, '\n') : *p;
            text[n] = 0;
        } else if (out) {
            fputs(line, out);
        }
        count++;
    }
    fclose(f);
    if (out) {
        fclose(out);
        f = fopen(path, "w");
        if (f) {
            fwrite(rest, 1, restSize, f);
            fclose(f);
        }
        free(rest);
    }
    return count;
}

static void UpdateSmsEvent(void)
{
    if (smsEvent)
        EventModify(smsEvent, Inbox(0, NULL, NULL, 0) > 0 ? EVENT_SET : EVENT_RESET);
}

int WANSmsOpen(void **handle, int flags, void **event)
{
    NEED_POWER();
    if (!smsEvent)
        smsEvent = CreateEvent(NULL, 1, 0, NULL);
    UpdateSmsEvent();
    smsOpen = 1;
    *handle = &smsHandle;
    *event = smsEvent;
    return WAN_ERROR_SUCCESS;
}

int WANSmsClose(void *handle)
{
    if (handle != &smsHandle || !smsOpen)
        return WAN_ERROR_ILLEGAL_HANDLE;
    smsOpen = 0;
    return WAN_ERROR_SUCCESS;
}

#define NEED_SMS(handle) do { NEED_POWER(); if ((handle) != &smsHandle || !smsOpen) return WAN_ERROR_ILLEGAL_HANDLE; } while (0)

int WANSmsGetSMSC(void *handle, SmsAddress *address)
{
    NEED_SMS(handle);
    memset(address, 0, sizeof *address);
    strcpy(address->address, settings.smsc);
    return WAN_ERROR_SUCCESS;
}

int WANSmsSetSMSC(void *handle, const SmsAddress *address)
{
    NEED_SMS(handle);
    snprintf(settings.smsc, sizeof settings.smsc, "%s", address->address);
    return WAN_ERROR_SUCCESS;
}

int WANSmsRecvMessage(void *handle, void *smsc, SmsAddress *source, SystemTime *received, char *buffer,
                      int size, void *providerData, int providerSize, int *read)
{
    NEED_SMS(handle);
    char text[4096];
    memset(source, 0, sizeof *source);
    if (!Inbox(1, source->address, text, sizeof text))
        return WAN_ERROR_NOMAIL;
    time_t now = time(NULL);
    struct tm *t = localtime(&now);
    *received = (SystemTime){ t->tm_year + 1900, t->tm_mon + 1, t->tm_wday, t->tm_mday, t->tm_hour, t->tm_min, t->tm_sec, 0 };
    *read = snprintf(buffer, size, "%s", text);
    UpdateSmsEvent();
    return WAN_ERROR_SUCCESS;
}

int WANSmsSendMessage(void *handle, void *smsc, const SmsAddress *destination, unsigned char validity,
                      const char *data, int size, const void *providerData, int providerSize,
                      int encoding, int options, int *id)
{
    NEED_SMS(handle);
    const char *path = getenv("WAN_SMS_OUTBOX");
    FILE *f = path ? fopen(path, "a") : NULL;
    char text[4096];
    int n = 0;
    for (int i = 0; i < size && n < (int)sizeof text - 2; i++) {
        if (data[i] == '\n')
            text[n++] = '\\', text[n++] = 'n';
        else
            text[n++] = data[i];
    }
    text[n] = 0;
    if (path && !f)
        return WAN_ERROR_FAIL;
    if (f) {
        fprintf(f, "%s\t%s\n", destination->address, text);
        fclose(f);
    } else {
        StubLog("SMS to %s: %s", destination->address, text);
    }
    *id = ++messageId;
    return WAN_ERROR_SUCCESS;
}
