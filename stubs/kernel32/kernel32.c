/* Stand-in for the two Windows kernel32 INI calls that CloudEVRegist imports, built off Windows
   as libkernel32.so beside CloudEVRegist.exe. A Windows INI file: [section] lines and key=value
   lines, names matched without regard to case, backslashes in the path taken as separators. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 1024
#define LINE_SIZE 1024

static void unix_path(const char *path, char *out, size_t size)
{
    size_t i;
    for (i = 0; path[i] && i + 1 < size; i++)
        out[i] = path[i] == '\\' ? '/' : path[i];
    out[i] = '\0';
}

/* Reads the file into lines without their line ends; returns the count, 0 when it is absent. */
static int read_lines(const char *path, char lines[][LINE_SIZE])
{
    char file[4096];
    FILE *f;
    int count = 0;
    unix_path(path, file, sizeof file);
    f = fopen(file, "r");
    if (!f) return 0;
    while (count < MAX_LINES && fgets(lines[count], LINE_SIZE, f)) {
        lines[count][strcspn(lines[count], "\r\n")] = '\0';
        count++;
    }
    fclose(f);
    return count;
}

static int is_section(const char *line, const char *section)
{
    size_t len = strlen(section);
    return line[0] == '[' && strncasecmp(line + 1, section, len) == 0 && line[len + 1] == ']';
}

/* The value part of "key=value" when the line holds that key, else NULL. */
static const char *value_of(const char *line, const char *key)
{
    size_t len = strlen(key);
    if (strncasecmp(line, key, len) != 0) return NULL;
    while (line[len] == ' ') len++;
    return line[len] == '=' ? line + len + 1 : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    static char lines[MAX_LINES][LINE_SIZE];
    int count = read_lines(path, lines), in_section = 0, i;
    const char *found = def ? def : "";
    for (i = 0; i < count; i++) {
        const char *value;
        if (lines[i][0] == '[') in_section = is_section(lines[i], section);
        else if (in_section && (value = value_of(lines[i], key)) != NULL) { found = value; break; }
    }
    if (size <= 0) return 0;
    strncpy(ret, found, size - 1);
    ret[size - 1] = '\0';
    return (int)strlen(ret);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    static char lines[MAX_LINES][LINE_SIZE];
    char file[4096];
    int count = read_lines(path, lines), in_section = 0, section_end = -1, i;
    FILE *f;
    for (i = 0; i < count; i++) {
        if (lines[i][0] == '[') {
            if (in_section) break;
            in_section = is_section(lines[i], section);
            if (in_section) section_end = i + 1;
        } else if (in_section) {
            if (value_of(lines[i], key)) {
                snprintf(lines[i], LINE_SIZE, "%s=%s", key, val);
                break;
            }
            if (lines[i][0]) section_end = i + 1;
        }
    }
    if (!in_section || i == count || lines[i][0] == '[') {
        if (count + 2 > MAX_LINES) return 0;
        if (section_end < 0) {
            section_end = count;
            snprintf(lines[count++], LINE_SIZE, "[%s]", section);
            section_end = count;
        }
        memmove(lines[section_end + 1], lines[section_end], (size_t)(count - section_end) * LINE_SIZE);
        snprintf(lines[section_end], LINE_SIZE, "%s=%s", key, val);
        count++;
    }
    unix_path(path, file, sizeof file);
    f = fopen(file, "w");
    if (!f) return 0;
    for (i = 0; i < count; i++) fprintf(f, "%s\r\n", lines[i]);
    fclose(f);
    return 1;
}
