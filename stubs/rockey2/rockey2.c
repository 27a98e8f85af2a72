/* Stand-in for rockey2.dll, the Rockey2 dongle's native library, which this machine lacks.
   It behaves as a machine with no dongle attached: none is found, and every call answers an error. */

int RY2_Find(void)
{
    return 0;
}

int RY2_Open(int i, unsigned int uid, int *hid)
{
    *hid = 0;
    return -1;
}

int RY2_Read(int hh, int j, unsigned char *buffer)
{
    return -1;
}

void RY2_Close(int hh)
{
}
