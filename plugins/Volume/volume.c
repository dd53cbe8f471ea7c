#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

//значение поля key в строке параметров или def, если поля нет
//строка без завершающего нуля: читаем только до "|Hz=", который всегда последний
static double field(const char* str, const char* key, double def)
{
    size_t len = strlen(key);
    const char* p = str;

    for (;;)
    {
        //к следующему полю
        while (*p != '|') p++;
        p++;

        if (p[0] == 'H' && p[1] == 'z' && p[2] == '=') return def;

        if (strncmp(p, key, len) == 0 && p[len] == '=') return strtod(p + len + 1, NULL);
    }
}

//умножение отсчётов между границами времени на коэффициент усиления
EXPORT void start(float* ma, char* str)
{
    double gain = field(str, "Gain", 1.0);
    long from = (long)field(str, "TimeFrom", 0);
    long to = (long)field(str, "TimeTo", 0);
    long size = (long)field(str, "Size", 0) / 4;

    if (from < 0) from = 0;
    if (to > size) to = size;

    for (long i = from; i < to; i++)
        ma[i] = (float)(ma[i] * gain);
}
