/* Stand-in for NFCLib.dll, the NFC reader of the device. The card on the reader is the file
 * named by $NFCLIB_CARD, read at each poll: line 1 its baud type (1 TypeA/MIFARE, 4 FeliCa1,
 * 8 FeliCa2), line 2 the polling response in hex, line 3 (optional) what an exchange answers. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NFC_OK 0
#define NFC_ERROR_RESPONSE (-0xF8D5)
#define NFC_ERROR_NOCARD (-0xF8D4)

static int card_type;
static unsigned char response[1024], exchange[1024];
static int response_size, exchange_size = -1;
static int event_mode, auto_radio_off, polling_mode, polling_num, polling_reserved;
static int system_code = 0xFFFF, power, modulation, adjustment_reserved;
static unsigned char afi;

static int ParseHex(const char *line, unsigned char *out, int max)
{
    int n = 0;
    unsigned value;
    while (n < max && sscanf(line, " %2x", &value) == 1) {
        out[n++] = (unsigned char)value;
        while (*line == ' ')
            line++;
        line += 2;
    }
    return n;
}

static void ReadCard(void)
{
    const char *path = getenv("NFCLIB_CARD");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[4096];
    card_type = 0;
    response_size = 0;
    exchange_size = -1;
    if (!f)
        return;
    if (fgets(line, sizeof line, f))
        card_type = atoi(line);
    if (fgets(line, sizeof line, f))
        response_size = ParseHex(line, response, sizeof response);
    if (fgets(line, sizeof line, f))
        exchange_size = ParseHex(line, exchange, sizeof exchange);
    fclose(f);
}

int NFCOpen(void *hwnd) { return NFC_OK; }
int NFCClose(void) { return NFC_OK; }
int NFCStopPolling(void) { return NFC_OK; }
int NFCRadioOff(void) { return NFC_OK; }

int NFCPollingCard(int baud, int timeout, void *callback, int *targetSize, int reserved)
{
    ReadCard();
    if (!card_type || !(card_type & baud))
        return NFC_ERROR_NOCARD;
    *targetSize = 1;
    return NFC_OK;
}

static int CopyBytes(const unsigned char *from, int size, unsigned char *to, int *actual)
{
    memcpy(to, from, size);
    *actual = size;
    return NFC_OK;
}

int NFCGetCardResponse(unsigned char *data, int *actual, int reserved)
{
    return card_type ? CopyBytes(response, response_size, data, actual) : NFC_ERROR_NOCARD;
}

int NFCGetCardResponseEx(unsigned char *data, int *actual, int *discovered, int *reserved)
{
    *discovered = card_type ? 1 : 0;
    return NFCGetCardResponse(data, actual, 0);
}

int NFCExchangeData(const unsigned char *send, int sendSize, unsigned char *receive, int *actual, int target)
{
    if (!card_type)
        return NFC_ERROR_NOCARD;
    return exchange_size < 0 ? NFC_ERROR_RESPONSE : CopyBytes(exchange, exchange_size, receive, actual);
}

int NFCSetEventNotification(int mode) { event_mode = mode; return NFC_OK; }
int NFCGetEventNotification(int *mode) { *mode = event_mode; return NFC_OK; }
int NFCSetAutoRadioOff(int timeout) { auto_radio_off = timeout; return NFC_OK; }
int NFCGetAutoRadioOff(int *timeout) { *timeout = auto_radio_off; return NFC_OK; }
int NFCSetHFTagAFI(unsigned char value) { afi = value; return NFC_OK; }
int NFCGetHFTagAFI(unsigned char *value) { *value = afi; return NFC_OK; }
int NFCSetFelicaSystemCode(int code) { system_code = code; return NFC_OK; }
int NFCGetFelicaSystemCode(int *code) { *code = system_code; return NFC_OK; }

int NFCSetPollingMode(int mode, int num, int reserved)
{
    polling_mode = mode; polling_num = num; polling_reserved = reserved;
    return NFC_OK;
}

int NFCGetPollingMode(int *mode, int *num, int *reserved)
{
    *mode = polling_mode; *num = polling_num; *reserved = polling_reserved;
    return NFC_OK;
}

int NFCSetAdjustment(int p, int m, int reserved)
{
    power = p; modulation = m; adjustment_reserved = reserved;
    return NFC_OK;
}

int NFCGetAdjustment(int *p, int *m, int *reserved)
{
    *p = power; *m = modulation; *reserved = adjustment_reserved;
    return NFC_OK;
}
