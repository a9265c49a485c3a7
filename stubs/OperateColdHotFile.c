/*
 * Stand-in for the native OperateColdHotFile library, which can't be had here: exportColdFile
 * only, the one function that TemperatureCoefsPersistanceService calls. The file format is this
 * stand-in's own, not the real library's:
 *   the cabinet ID (UTF-8, up to its '\0', at most iCabinetIDLength bytes), then a '\0';
 *   the RGT bit count, the rows and the columns, each a 32-bit little-endian integer;
 *   rows x columns x 3 bytes of red, green and blue, as given.
 * The build of stubs/Stubs.csproj compiles it with gcc into OperateColdHotFile.dll.
 */
#include <stdio.h>
#include <string.h>

static int writeInt32(FILE *file, int value)
{
    unsigned char bytes[4] = { (unsigned char)value, (unsigned char)(value >> 8), (unsigned char)(value >> 16), (unsigned char)(value >> 24) };
    return fwrite(bytes, 1, 4, file) == 4;
}

/* Returns 1 when the file is written, 0 when it can't be. The path arrives ending in its '\0',
   which iFileNameLength counts. */
int exportColdFile(int iFileNameLength, const char *pFileNamePtr, int iCabinetIDLength, const unsigned char *pCabinetIDPtr,
    int iRGTBit, int iRow, int iCol, const unsigned char *pDataPtr)
{
    FILE *file = fopen(pFileNamePtr, "wb");
    if (file == NULL)
    {
        return 0;
    }

    size_t idLength = strnlen((const char *)pCabinetIDPtr, (size_t)iCabinetIDLength);
    size_t dataLength = (size_t)iRow * (size_t)iCol * 3;
    int ok = fwrite(pCabinetIDPtr, 1, idLength, file) == idLength
        && fputc('\0', file) != EOF
        && writeInt32(file, iRGTBit) && writeInt32(file, iRow) && writeInt32(file, iCol)
        && fwrite(pDataPtr, 1, dataLength, file) == dataLength;
    return fclose(file) == 0 && ok;
}
