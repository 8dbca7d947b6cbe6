/* Stand-in for the program that sends HtmlToPdf its requests on Windows (see queue.h).
 * post QUEUE MESSAGE WPARAM [INPUT OUTPUT] zeroes the status word of QUEUE.mem, writes INPUT and
 * OUTPUT there as null-terminated UTF-16LE at offsets 768 and 1536, posts the message with lParam 0
 * and, when WPARAM is 1, waits until the receiver sets the status word: 1 for a finished PDF, and
 * -1 for a failed conversion, which post reports with exit code 1. */
#include <fcntl.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "queue.h"

#define INPUT_OFFSET 768
#define OUTPUT_OFFSET 1536

/* Writes text as null-terminated UTF-16LE into size bytes at memory; -1 when it doesn't fit. */
static int put_utf16(char *memory, size_t size, const char *text)
{
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    char *in = (char *)text, *out = memory;
    size_t in_left = strlen(text), out_left = size - 2;
    size_t result = iconv(cd, &in, &in_left, &out, &out_left);
    iconv_close(cd);
    if (result == (size_t)-1)
        return -1;
    out[0] = out[1] = 0;
    return 0;
}

int main(int argc, char **argv)
{
    if (argc != 4 && argc != 6)
    {
        fprintf(stderr, "usage: %s QUEUE MESSAGE WPARAM [INPUT OUTPUT]\n", argv[0]);
        return 2;
    }
    const char *queue = argv[1];
    struct record record = { (uint32_t)strtoul(argv[2], NULL, 0), strtoull(argv[3], NULL, 0), 0 };
    char *memory = map_memory(queue);
    if (memory == NULL)
    {
        perror("post: QUEUE.mem");
        return 1;
    }
    volatile uint32_t *status = (volatile uint32_t *)memory;
    *status = 0;
    if (put_utf16(memory + INPUT_OFFSET, OUTPUT_OFFSET - INPUT_OFFSET, argc == 6 ? argv[4] : "") < 0
        || put_utf16(memory + OUTPUT_OFFSET, MEM_SIZE - OUTPUT_OFFSET, argc == 6 ? argv[5] : "") < 0)
    {
        fprintf(stderr, "post: a path is too long or not UTF-8\n");
        return 1;
    }
    /* Opening the FIFO waits until the receiver has it open. */
    int fd = open_fifo(queue, O_WRONLY);
    if (fd < 0 || write(fd, &record, sizeof record) != sizeof record)
    {
        perror("post: QUEUE");
        return 1;
    }
    close(fd);
    while (record.wParam == 1 && *status == 0)
        usleep(10000);
    if (record.wParam == 1 && *status != 1)
    {
        fprintf(stderr, "post: the conversion failed\n");
        return 1;
    }
    return 0;
}
