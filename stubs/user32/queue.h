/* Stand-in for the part of Windows' message queue that HtmlToPdf uses, shared by user32.c and
 * post.c. A thread's queue is the FIFO that USER32_QUEUE names; the memory that a Windows sender
 * places in the receiver's process is the file QUEUE.mem, mapped shared by both sides. */
#ifndef QUEUE_H
#define QUEUE_H

#include <stdint.h>

/* One posted message; its lParam is an offset into QUEUE.mem. */
struct record
{
    uint32_t message;
    uint64_t wParam;
    uint64_t lParam;
};

#define MEM_SIZE 4096

/* Opens or creates QUEUE.mem at its full size and maps it shared; NULL on failure. */
void *map_memory(const char *queue);

/* Creates the FIFO QUEUE when it is missing and opens it with flags; -1 on failure. */
int open_fifo(const char *queue, int flags);

#endif
