/*
 * Stand-in for the vendor's native hardware-check DLLs (SystemCheck\*.dll and
 * Resource\SMBIOSName\SMBIOS.dll). The real libraries talk to the device; this one
 * does not. .ci/run builds it once and copies it under every DllImport name.
 *
 * - A check returns 0, or the code named by SYSTEMCHECK_<function>, for example
 *   SYSTEMCHECK_CPUMMXTest=0x80000202, so that a failing check can be run.
 * - A scan writes an XML file at the given path with one SubItem per device found;
 *   a test that gets a path writes its result there, the code in a Result attribute.
 * - GetMBName and GetMBInfo write the model name into row 0 of the 5 x 256 buffer.
 *
 * Strings arrive as UTF-16LE bytes without a terminator, so a path is read up to a
 * zero character or to its ".xml" ending.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef unsigned int uint;

static uint code_of(const char *name)
{
    char var[128];
    const char *value;
    snprintf(var, sizeof var, "SYSTEMCHECK_%s", name);
    value = getenv(var);
    return value ? (uint)strtoul(value, NULL, 0) : 0;
}

static void read_path(const unsigned char *utf16, char *out, size_t size)
{
    size_t n = 0;
    while (n + 1 < size && (utf16[2 * n] || utf16[2 * n + 1])) {
        out[n] = (char)utf16[2 * n];
        n++;
        out[n] = 0;
        if (n >= 4 && strcasecmp(out + n - 4, ".xml") == 0)
            break;
    }
    out[n] = 0;
}

static void write_xml(const unsigned char *path16, const char *root, const char *device,
                      const char *number, const char *result)
{
    char path[1024];
    FILE *f;
    read_path(path16, path, sizeof path);
    f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<%s>\n  <SubItem Name=\"%s\" Number=\"%s\" Description=\"%s\"",
            root, device, number, device);
    if (result)
        fprintf(f, " Result=\"%s\"", result);
    fprintf(f, "/>\n</%s>\n", root);
    fclose(f);
}

static uint test_result(const char *name, const unsigned char *path16, const char *root,
                        const char *device, const char *number)
{
    uint code = code_of(name);
    char result[16];
    snprintf(result, sizeof result, "%u", code);
    write_xml(path16, root, device, number, result);
    return code;
}

#define CHECK(name) \
    uint name(int bNeedCancel, int *bHasCanceled) { return code_of(#name); }
#define SCAN(name, root, device, number) \
    uint name(int bNeedCancel, int *bHasCanceled, const unsigned char *XmlPath) \
    { write_xml(XmlPath, root, device, number, NULL); return code_of(#name); }

CHECK(MemoryWalkingOnesTest)
CHECK(GetPCIAndPCIEDeviceInfo)
CHECK(CPURegisterTest)
CHECK(CPUMMXTest)
CHECK(CPUSSETest)
CHECK(CPUSSE2Test)
CHECK(CPUFpuTest)
CHECK(CPUArithmeticTest)
CHECK(CMOSPatternTest)

SCAN(USBTopologyEnum, "USB", "USB Root Hub", "0")
SCAN(GetBatteryScan, "Battery", "Battery", "0")
SCAN(StorageScan, "Storage", "Disk 0", "DISK0001")
SCAN(SSDScan, "SSD", "SSD 0", "SSD0001")
SCAN(NetWorkScan, "NetWork", "Ethernet Adapter", "0")
SCAN(WirelessNetWorkScan, "WireLess", "Wireless Adapter", "0")

uint GetBatteryInfo(int bNeedCancel, int *bHasCanceled, int BatteryNumber, const unsigned char *XmlPathTest)
{
    char number[16];
    snprintf(number, sizeof number, "%d", BatteryNumber);
    return test_result("GetBatteryInfo", XmlPathTest, "Battery", "Battery", number);
}

uint StorageSMARTTest(int bNeedCancel, int *bHasCanceled, const unsigned char *SerialNumber, const unsigned char *XmlPath)
{
    return test_result("StorageSMARTTest", XmlPath, "Storage", "Disk 0", "DISK0001");
}

uint SSDTest(int bNeedCancel, int *bHasCanceled, const unsigned char *SerialNumber, const unsigned char *XmlPath)
{
    return test_result("SSDTest", XmlPath, "SSD", "SSD 0", "SSD0001");
}

uint NetWorkTest(int bNeedCancel, int *bHasCanceled, const unsigned char *Description, int NetCardNumber, const unsigned char *XmlPath)
{
    char number[16];
    snprintf(number, sizeof number, "%d", NetCardNumber);
    return test_result("NetWorkTest", XmlPath, "NetWork", "Ethernet Adapter", number);
}

static uint model_name(const char *name, unsigned char *MBName)
{
    char model[256] = "PC";
    FILE *f = fopen("/sys/class/dmi/id/product_name", "r");
    if (f) {
        if (fgets(model, sizeof model, f))
            model[strcspn(model, "\r\n")] = 0;
        fclose(f);
        if (!model[0])
            strcpy(model, "PC");
    }
    memset(MBName, 0, 256);
    strncpy((char *)MBName, model, 255);
    return code_of(name);
}

uint GetMBName(int bNeedCancel, int *bHasCanceled, unsigned char *MBName)
{
    return model_name("GetMBName", MBName);
}

uint GetMBInfo(int bNeedCancel, int *bHasCanceled, unsigned char *MBName)
{
    return model_name("GetMBInfo", MBName);
}
