/* Stands in for the two native Trimble file libraries that 006_JalreTec's TFLFileAPI.cs and
   MEPFileAPI.cs import (Windows only). Records as those files declare them; the data goes to a
   plain tab-separated text file of this stand-in's own. */
#ifndef TRIMBLE_STUB_H
#define TRIMBLE_STUB_H
#include <stdint.h>
#include <stdio.h>
#include <stddef.h>

typedef uint16_t WCHAR;                 /* CharSet.Unicode strings: UTF-16 */
typedef int32_t BOOL;                   /* bool returns; the low byte serves [return: I1] too */
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { void *p; } HANDLE;     /* H_TFLFILE, H_TLFILE */
typedef struct { size_t p; } POSITION;  /* H_TFLPOSITION, H_TLPOSITION: index of the next record */

GUID new_guid(void);
void put_guid(FILE *f, GUID g);
GUID get_guid(const char *s);
void put_w(FILE *f, const WCHAR *w, size_t max);            /* UTF-16 field -> UTF-8 text */
void get_w(WCHAR *dst, size_t max, const char *utf8);       /* UTF-8 text -> UTF-16 field */
char *w_to_utf8(const WCHAR *w);                            /* malloc'd */
int split(char *line, char **fields, int max);              /* tab-separated fields of one line */
void *append(void *arr, size_t *n, const void *rec, size_t size);
#endif
