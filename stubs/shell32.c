/* Stand-in for Windows' shell32.dll: SHEmptyRecycleBin, which empties the recycle bin of one
 * drive, or of every drive for a NULL root. The recycle bin of a drive of the stand-in machine
 * is the folder "RECYCLER" at the top of its drive folder (a folder "X:" in the working
 * folder), as on the Windows it was written for. */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define S_OK 0

/* Deletes what the folder holds, and the folder too when remove_self is set. */
static void remove_tree(const char *path, int remove_self)
{
	struct dirent *entry;
	struct stat st;
	char child[4096];
	DIR *dir = opendir(path);
	if (dir == NULL)
		return;
	while ((entry = readdir(dir)) != NULL) {
		if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0)
			continue;
		snprintf(child, sizeof child, "%s/%s", path, entry->d_name);
		if (lstat(child, &st) == 0 && S_ISDIR(st.st_mode))
			remove_tree(child, 1);
		else
			unlink(child);
	}
	closedir(dir);
	if (remove_self)
		rmdir(path);
}

int SHEmptyRecycleBin(void *hwnd, const char *root, unsigned int flags)
{
	struct dirent *entry;
	char bin[4096];
	DIR *dir = opendir(".");
	if (dir == NULL)
		return S_OK;
	while ((entry = readdir(dir)) != NULL) {
		if (strlen(entry->d_name) != 2 || !isalpha((unsigned char)entry->d_name[0]) || entry->d_name[1] != ':')
			continue;
		if (root != NULL && toupper((unsigned char)root[0]) != toupper((unsigned char)entry->d_name[0]))
			continue;
		snprintf(bin, sizeof bin, "%s/RECYCLER", entry->d_name);
		remove_tree(bin, 0);
	}
	closedir(dir);
	return S_OK;
}
