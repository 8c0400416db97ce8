/* Stand-in for Windows' kernel32.dll: the drive calls that FileTools makes. A drive "X:" of the
 * stand-in machine is a folder named "X:" (either case) in the working folder; every such
 * folder is a local fixed disk, and its free space is what statvfs says of it. */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>

#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_FIXED 3

/* Finds the drive folder of letter in the working folder; 1 when it is there. */
static int drive_folder(char letter, char *folder)
{
	struct stat st;
	folder[0] = toupper((unsigned char)letter);
	folder[1] = ':';
	folder[2] = 0;
	if (stat(folder, &st) == 0 && S_ISDIR(st.st_mode))
		return 1;
	folder[0] = tolower((unsigned char)letter);
	return stat(folder, &st) == 0 && S_ISDIR(st.st_mode);
}

/* Turns a Windows path into one of the stand-in machine: "e:\x" gives "e:/x". */
static int local_path(const char *path, char *out, size_t size)
{
	size_t i;
	if (path == NULL || strlen(path) + 1 > size)
		return 0;
	for (i = 0; path[i]; i++)
		out[i] = path[i] == '\\' ? '/' : path[i];
	out[i] = 0;
	if (isalpha((unsigned char)out[0]) && out[1] == ':') {
		char folder[3];
		if (!drive_folder(out[0], folder))
			return 0;
		out[0] = folder[0];
	}
	return 1;
}

uint32_t GetLogicalDrives(void)
{
	uint32_t mask = 0;
	struct dirent *entry;
	DIR *dir = opendir(".");
	char folder[3];
	if (dir == NULL)
		return 0;
	while ((entry = readdir(dir)) != NULL)
		if (strlen(entry->d_name) == 2 && isalpha((unsigned char)entry->d_name[0]) &&
		    entry->d_name[1] == ':' && drive_folder(entry->d_name[0], folder))
			mask |= 1u << (toupper((unsigned char)entry->d_name[0]) - 'A');
	closedir(dir);
	return mask;
}

uint32_t GetDriveType(const char *root)
{
	char folder[3];
	if (root == NULL || !isalpha((unsigned char)root[0]) || root[1] != ':')
		return DRIVE_NO_ROOT_DIR;
	return drive_folder(root[0], folder) ? DRIVE_FIXED : DRIVE_NO_ROOT_DIR;
}

int GetDiskFreeSpaceEx(const char *directory, uint64_t *free_available, uint64_t *total, uint64_t *total_free)
{
	char path[4096];
	struct statvfs st;
	if (!local_path(directory, path, sizeof path) || statvfs(path, &st) != 0)
		return 0;
	if (free_available)
		*free_available = (uint64_t)st.f_bavail * st.f_frsize;
	if (total)
		*total = (uint64_t)st.f_blocks * st.f_frsize;
	if (total_free)
		*total_free = (uint64_t)st.f_bfree * st.f_frsize;
	return 1;
}
