/* Stand-in for the USB-token PKCS#11 middleware (Garrotia-CAvN.dll / Vina-CAvN.dll).
 * Built by gcc once under each DLL name that PKCS11Lib_v2..v6 bind (-DLIBNAME="..."),
 * with the Windows ABI the C# code declares: 32-bit CK_ULONG, uint handles, and
 * CK_SLOT_INFO / CK_TOKEN_INFO laid out as cryptoki packs them on Windows (1 byte).
 * Its readers come from $TOKEN_READERS_DIR/<LIBNAME>.txt, read when the slot list is
 * asked for: a line per reader holding the serial number of the token in it; an empty
 * line is a reader with no token; a line that starts with '!' is a token whose session
 * opens but whose token info can't be read (CKR_DEVICE_ERROR). Only the functions the program
 * calls are here. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned int CK_ULONG;
typedef unsigned int CK_RV;

#define CKR_OK 0x000
#define CKR_SLOT_ID_INVALID 0x003
#define CKR_ARGUMENTS_BAD 0x007
#define CKR_DEVICE_ERROR 0x030
#define CKR_SESSION_HANDLE_INVALID 0x0B3
#define CKR_TOKEN_NOT_PRESENT 0x0E0
#define CKR_BUFFER_TOO_SMALL 0x150
#define CKF_TOKEN_PRESENT 1
#define CKF_REMOVABLE_DEVICE 2
#define CKF_HW_SLOT 4
#define CKF_RNG 0x001
#define CKF_LOGIN_REQUIRED 0x004
#define CKF_USER_PIN_INITIALIZED 0x008
#define CKF_RESTORE_KEY_NOT_NEEDED 0x020
#define CKF_TOKEN_INITIALIZED 0x400
#define MAX_READERS 16

#pragma pack(push, 1)
typedef struct { unsigned char major, minor; } CK_VERSION;

typedef struct {
    char slotDescription[64];
    char manufacturerID[32];
    CK_ULONG flags;
    CK_VERSION hardwareVersion, firmwareVersion;
} CK_SLOT_INFO;

typedef struct {
    char label[32];
    char manufacturerID[32];
    char model[16];
    char serialNumber[16];
    CK_ULONG flags, ulMaxSessionCount, ulSessionCount, ulMaxRwSessionCount, ulRwSessionCount,
        ulMaxPinLen, ulMinPinLen, ulTotalPublicMemory, ulFreePublicMemory,
        ulTotalPrivateMemory, ulFreePrivateMemory;
    CK_VERSION hardwareVersion, firmwareVersion;
    char utcTime[16];
} CK_TOKEN_INFO;
#pragma pack(pop)

static char serials[MAX_READERS][18];
static int readerCount;
static int sessionOpen[MAX_READERS];

static void pad(char *dst, size_t size, const char *src)
{
    size_t n = strlen(src);
    memset(dst, ' ', size);
    memcpy(dst, src, n < size ? n : size);
}

static void readReaders(void)
{
    char path[1024], line[256];
    const char *dir = getenv("TOKEN_READERS_DIR");
    FILE *f;
    readerCount = 0;
    if (dir == NULL)
        return;
    snprintf(path, sizeof(path), "%s/%s.txt", dir, LIBNAME);
    if ((f = fopen(path, "r")) == NULL)
        return;
    while (readerCount < MAX_READERS && fgets(line, sizeof(line), f) != NULL) {
        line[strcspn(line, "\r\n")] = 0;
        snprintf(serials[readerCount++], sizeof(serials[0]), "%s", line);
    }
    fclose(f);
}

CK_RV C_Initialize(void *pInitArgs)
{
    return CKR_OK;
}

CK_RV C_GetSlotList(int tokenPresent, CK_ULONG *pSlotList, CK_ULONG *pulCount)
{
    CK_ULONG n = 0;
    int i;
    if (pulCount == NULL)
        return CKR_ARGUMENTS_BAD;
    readReaders();
    for (i = 0; i < readerCount; i++)
        if (!tokenPresent || serials[i][0])
            n++;
    if (pSlotList != NULL) {
        if (*pulCount < n) {
            *pulCount = n;
            return CKR_BUFFER_TOO_SMALL;
        }
        for (i = 0, n = 0; i < readerCount; i++)
            if (!tokenPresent || serials[i][0])
                pSlotList[n++] = i;
    }
    *pulCount = n;
    return CKR_OK;
}

CK_RV C_GetSlotInfo(CK_ULONG slotID, CK_SLOT_INFO *pInfo)
{
    char name[64];
    if (slotID >= (CK_ULONG)readerCount)
        return CKR_SLOT_ID_INVALID;
    snprintf(name, sizeof(name), "%s Reader %u", LIBNAME, slotID);
    pad(pInfo->slotDescription, sizeof(pInfo->slotDescription), name);
    pad(pInfo->manufacturerID, sizeof(pInfo->manufacturerID), "Token stand-in");
    pInfo->flags = CKF_REMOVABLE_DEVICE | CKF_HW_SLOT | (serials[slotID][0] ? CKF_TOKEN_PRESENT : 0);
    pInfo->hardwareVersion.major = pInfo->firmwareVersion.major = 1;
    pInfo->hardwareVersion.minor = pInfo->firmwareVersion.minor = 0;
    return CKR_OK;
}

CK_RV C_OpenSession(CK_ULONG slotID, CK_ULONG flags, void *pApplication, void *notify, CK_ULONG *phSession)
{
    if (slotID >= (CK_ULONG)readerCount)
        return CKR_SLOT_ID_INVALID;
    if (!serials[slotID][0])
        return CKR_TOKEN_NOT_PRESENT;
    sessionOpen[slotID] = 1;
    *phSession = slotID + 1;
    return CKR_OK;
}

CK_RV C_GetTokenInfo(CK_ULONG slotID, CK_TOKEN_INFO *pInfo)
{
    if (slotID >= (CK_ULONG)readerCount)
        return CKR_SLOT_ID_INVALID;
    if (!serials[slotID][0])
        return CKR_TOKEN_NOT_PRESENT;
    if (serials[slotID][0] == '!')
        return CKR_DEVICE_ERROR;
    memset(pInfo, 0, sizeof(*pInfo));
    pad(pInfo->label, sizeof(pInfo->label), "Token");
    pad(pInfo->manufacturerID, sizeof(pInfo->manufacturerID), "Token stand-in");
    pad(pInfo->model, sizeof(pInfo->model), LIBNAME);
    pad(pInfo->serialNumber, sizeof(pInfo->serialNumber), serials[slotID]);
    pad(pInfo->utcTime, sizeof(pInfo->utcTime), "");
    pInfo->flags = CKF_RNG | CKF_LOGIN_REQUIRED | CKF_USER_PIN_INITIALIZED | CKF_RESTORE_KEY_NOT_NEEDED | CKF_TOKEN_INITIALIZED;
    pInfo->ulSessionCount = sessionOpen[slotID];
    return CKR_OK;
}

CK_RV C_CloseSession(CK_ULONG hSession)
{
    if (hSession == 0 || hSession > (CK_ULONG)readerCount || !sessionOpen[hSession - 1])
        return CKR_SESSION_HANDLE_INVALID;
    sessionOpen[hSession - 1] = 0;
    return CKR_OK;
}

CK_RV C_CloseAllSessions(CK_ULONG slotID)
{
    if (slotID >= (CK_ULONG)readerCount)
        return CKR_SLOT_ID_INVALID;
    sessionOpen[slotID] = 0;
    return CKR_OK;
}
