/* Part of the stand-in for Windows' message queue (see queue.h): the shared memory of a queue,
 * used by both user32.c and post.c. */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include "queue.h"

void *map_memory(const char *queue)
{
    char path[4096];
    snprintf(path, sizeof path, "%s.mem", queue);
    int fd = open(path, O_RDWR | O_CREAT, 0666);
    if (fd < 0)
        return NULL;
    struct stat st;
    if (fstat(fd, &st) < 0 || (st.st_size < MEM_SIZE && ftruncate(fd, MEM_SIZE) < 0))
    {
        close(fd);
        return NULL;
    }
    void *memory = mmap(NULL, MEM_SIZE, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    close(fd);
    return memory == MAP_FAILED ? NULL : memory;
}

int open_fifo(const char *queue, int flags)
{
    if (mkfifo(queue, 0666) < 0 && errno != EEXIST)
        return -1;
    return open(queue, flags);
}
