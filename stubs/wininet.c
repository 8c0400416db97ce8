/* Stand-in for Windows' wininet.dll, the browser's cache: the calls that ShellManager makes
 * (FindFirstUrlCacheEntryA, FindNextUrlCacheEntryA, FindCloseUrlCache, DeleteUrlCacheEntryW)
 * and CommitUrlCacheEntryA, which puts an entry in. The stand-in user's cache index is a text
 * file in the profile (USERPROFILE), one entry a line: source URL, local file, last access
 * (Unix seconds), separated by tabs. Entries are cookies ("Cookie:user@site/"), history
 * ("Visited: user@url") and pages ("http://..."), as the Windows browser keeps them.
 * Built with -DIEXPLORE, the same file is the stand-in browser iexplore.exe: it records the
 * visit to its URL (a history entry and a cached page), stays open a bounded time and ends
 * when killed. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define CACHE_FOLDER "/Local Settings/Temporary Internet Files"
#define MAX_ENTRIES 4096

typedef struct { uint32_t low, high; } FILETIME;

typedef struct {
	uint32_t dwStructSize;
	char *lpszSourceUrlName;
	char *lpszLocalFileName;
	uint32_t CacheEntryType, dwUseCount, dwHitRate, dwSizeLow, dwSizeHigh;
	FILETIME LastModifiedTime, ExpireTime, LastAccessTime, LastSyncTime;
	char *lpHeaderInfo;
	uint32_t dwHeaderInfoSize;
	char *lpszFileExtension;
	uint32_t dwReserved;
} INTERNET_CACHE_ENTRY_INFOA;

typedef struct { char *source, *local; long accessed; } entry;

typedef struct {
	entry entries[MAX_ENTRIES];
	int count, next;
	char pattern[64];
} search;

static void cache_path(char *path, size_t size, const char *name)
{
	const char *profile = getenv("USERPROFILE");
	snprintf(path, size, "%s%s%s", profile ? profile : ".", CACHE_FOLDER, name);
}

/* Reads the index into entries; the count of entries read. */
static int read_index(entry *entries)
{
	char path[4096], line[8192];
	int count = 0;
	FILE *f;
	cache_path(path, sizeof path, "/index.dat");
	if ((f = fopen(path, "r")) == NULL)
		return 0;
	while (count < MAX_ENTRIES && fgets(line, sizeof line, f)) {
		char *local = strchr(line, '\t'), *accessed = local ? strchr(local + 1, '\t') : NULL;
		if (accessed == NULL)
			continue;
		*local++ = 0;
		*accessed++ = 0;
		entries[count].source = strdup(line);
		entries[count].local = strdup(local);
		entries[count++].accessed = atol(accessed);
	}
	fclose(f);
	return count;
}

static void write_index(entry *entries, int count)
{
	char path[4096];
	int i;
	FILE *f;
	cache_path(path, sizeof path, "/index.dat");
	if ((f = fopen(path, "w")) == NULL)
		return;
	for (i = 0; i < count; i++)
		fprintf(f, "%s\t%s\t%ld\n", entries[i].source, entries[i].local, entries[i].accessed);
	fclose(f);
}

/* Holds the index for one change against other processes; close the result to let it go. */
static int lock_index(void)
{
	char path[4096];
	int fd;
	cache_path(path, sizeof path, "/index.dat");
	if ((fd = open(path, O_RDWR | O_CREAT, 0644)) >= 0)
		flock(fd, LOCK_EX);
	return fd;
}

static void free_entries(entry *entries, int count)
{
	while (count-- > 0) {
		free(entries[count].source);
		free(entries[count].local);
	}
}

static FILETIME to_filetime(long unix_seconds)
{
	uint64_t t = ((uint64_t)unix_seconds + 11644473600ULL) * 10000000ULL;
	FILETIME ft = { (uint32_t)t, (uint32_t)(t >> 32) };
	return ft;
}

/* Copies the next entry that fits the search's pattern into info. */
int FindNextUrlCacheEntryA(search *s, INTERNET_CACHE_ENTRY_INFOA *info, uint32_t *size)
{
	for (; s->next < s->count; s->next++) {
		entry *e = &s->entries[s->next];
		size_t source_len = strlen(e->source) + 1, local_len = strlen(e->local) + 1;
		uint32_t needed = sizeof *info + source_len + local_len;
		if (strncasecmp(e->source, s->pattern, strlen(s->pattern)) != 0)
			continue;
		if (*size < needed) {
			*size = needed;
			errno = ERROR_INSUFFICIENT_BUFFER;
			return 0;
		}
		memset(info, 0, sizeof *info);
		info->dwStructSize = sizeof *info;
		info->lpszSourceUrlName = (char *)(info + 1);
		info->lpszLocalFileName = info->lpszSourceUrlName + source_len;
		memcpy(info->lpszSourceUrlName, e->source, source_len);
		memcpy(info->lpszLocalFileName, e->local, local_len);
		info->LastAccessTime = info->LastModifiedTime = to_filetime(e->accessed);
		s->next++;
		return 1;
	}
	errno = ERROR_NO_MORE_ITEMS;
	return 0;
}

int FindCloseUrlCache(search *s)
{
	free_entries(s->entries, s->count);
	free(s);
	return 1;
}

/* pattern: NULL or "" for every entry, else "cookie:" or "visited:". */
search *FindFirstUrlCacheEntryA(const char *pattern, INTERNET_CACHE_ENTRY_INFOA *info, uint32_t *size)
{
	search *s = calloc(1, sizeof *s);
	snprintf(s->pattern, sizeof s->pattern, "%s", pattern ? pattern : "");
	s->count = read_index(s->entries);
	if (!FindNextUrlCacheEntryA(s, info, size)) {
		int error = errno;
		FindCloseUrlCache(s);
		errno = error;
		return NULL;
	}
	return s;
}

/* Puts an entry in, or renews the one with this source URL. */
int CommitUrlCacheEntryA(const char *url, const char *local_file, FILETIME expire, FILETIME modified,
	uint32_t type, const char *header, uint32_t header_len, const char *extension, const char *original)
{
	static entry entries[MAX_ENTRIES];
	int lock = lock_index(), count = read_index(entries), i;
	for (i = 0; i < count && strcmp(entries[i].source, url) != 0; i++)
		;
	if (i == MAX_ENTRIES) {
		free_entries(entries, count);
		close(lock);
		return 0;
	}
	if (i == count) {
		entries[count].source = strdup(url);
		entries[count++].local = strdup(local_file ? local_file : "");
	}
	entries[i].accessed = time(NULL);
	write_index(entries, count);
	free_entries(entries, count);
	close(lock);
	return 1;
}

/* Takes the entry out of the index and deletes its local file. */
int DeleteUrlCacheEntryW(const uint16_t *url)
{
	static entry entries[MAX_ENTRIES];
	char name[8192];
	int lock = lock_index(), count = read_index(entries), i, j, found = 0;
	for (i = 0; url[i] && i < (int)sizeof name - 1; i++)
		name[i] = (char)url[i];
	name[i] = 0;
	for (i = j = 0; i < count; i++) {
		if (strcmp(entries[i].source, name) == 0) {
			found = 1;
			if (entries[i].local[0])
				unlink(entries[i].local);
			free(entries[i].source);
			free(entries[i].local);
		} else
			entries[j++] = entries[i];
	}
	if (found)
		write_index(entries, j);
	free_entries(entries, j);
	close(lock);
	errno = ERROR_FILE_NOT_FOUND;
	return found;
}

#ifdef IEXPLORE
static void make_folders(char *path)
{
	char *p;
	for (p = strchr(path + 1, '/'); p; p = strchr(p + 1, '/')) {
		*p = 0;
		mkdir(path, 0755);
		*p = '/';
	}
	mkdir(path, 0755);
}

int main(int argc, char **argv)
{
	const char *profile = getenv("USERPROFILE"), *user;
	char url[2048], visited[4096], page[4096];
	FILETIME none = { 0, 0 };
	FILE *f;
	user = profile && strrchr(profile, '/') ? strrchr(profile, '/') + 1 : "user";
	if (argc > 1)
		snprintf(url, sizeof url, "%s%s", strstr(argv[1], "://") ? "" : "http://", argv[1]);
	else
		snprintf(url, sizeof url, "about:blank");
	cache_path(page, sizeof page, "/Content.IE5");
	make_folders(page);
	snprintf(page + strlen(page), sizeof page - strlen(page), "/page%ld%d.htm", (long)time(NULL), (int)getpid());
	if ((f = fopen(page, "w")) != NULL)
		fclose(f);
	snprintf(visited, sizeof visited, "Visited: %s@%s", user, url);
	CommitUrlCacheEntryA(visited, "", none, none, 0, NULL, 0, NULL, NULL);
	CommitUrlCacheEntryA(url, page, none, none, 0, NULL, 0, NULL, NULL);
	sleep(60);
	return 0;
}
#endif
