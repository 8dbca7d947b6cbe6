/* Stand-in for Windows' user32.dll, loaded by Mono as libuser32.so for DllImport("user32.dll").
 * It holds the three calls of HtmlToPdf's message loop: GetMessage reads the next record from the
 * FIFO that USER32_QUEUE names and hands lParam on as an address in the shared QUEUE.mem mapping;
 * there is no window, so TranslateMessage and DispatchMessage do nothing. */
#include <errno.h>
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "queue.h"

#define WM_QUIT 0x0012

/* The MSG layout that Program.cs declares. */
typedef struct
{
    void *hwnd;
    uint32_t message;
    uintptr_t wParam;
    intptr_t lParam;
    uint32_t time;
    struct { int32_t x, y; } pt;
} MSG;

static int queue_fd = -1;
static char *memory;

static int open_queue(void)
{
    const char *queue = getenv("USER32_QUEUE");
    if (queue == NULL)
        return -1;
    memory = map_memory(queue);
    if (memory == NULL)
        return -1;
    queue_fd = open_fifo(queue, O_RDWR);
    return queue_fd;
}

int GetMessage(MSG *msg, void *hwnd, uint32_t filterMin, uint32_t filterMax)
{
    struct record record;
    memset(msg, 0, sizeof *msg);
    if (queue_fd < 0 && open_queue() < 0)
        return -1;
    size_t got = 0;
    while (got < sizeof record)
    {
        ssize_t n = read(queue_fd, (char *)&record + got, sizeof record - got);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            return -1;
        got += n;
    }
    msg->message = record.message;
    msg->wParam = record.wParam;
    msg->lParam = (intptr_t)(memory + record.lParam);
    return record.message == WM_QUIT ? 0 : 1;
}

int TranslateMessage(const MSG *msg)
{
    return 0;
}

intptr_t DispatchMessage(const MSG *msg)
{
    return 0;
}
