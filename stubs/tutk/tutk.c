/*
 * Stand-in for the TUTK camera SDK's native libraries IOTCAPIs.dll, AVAPIs.dll and
 * imivideoplayerlib.dll, with only the functions VideoClient's raw camera path calls
 * (IPCameraChannelTutk, IPCameraMgr, VideoFiller). It behaves as the cameras would, in process:
 *
 * - Cameras are read from tutk_cameras.txt in the folder of this library, one per line:
 *   "UID account password". The file is read again at each connect.
 * - IOTC_Connect_ByUID_Parallel knows a camera by its UID (-15 otherwise); avClientStart
 *   refuses a wrong account or password (-20009).
 * - After IPCAM_START a camera streams numbered video frames (25 per second, the frame number
 *   as the first 4 bytes, little-endian) until IPCAM_STOP; after AUDIOSTART numbered audio frames
 *   (50 per second) until AUDIOSTOP.
 * - It keeps the last control message (type and payload) each camera received; a test reads it
 *   back with tutk_stub_last_ioctrl(uid, &type, buf, size), which returns the payload length.
 * - After SPEAKERSTART names an IOTC channel, avServStart on that channel is accepted (the camera
 *   connects back to speak to); other channels time out (-20011). Keep-alive writes on a voice
 *   call are answered with the camera's calling status.
 *
 * Built as libIOTCAPIs.so; libAVAPIs.so and libimivideoplayerlib.so are empty libraries that
 * depend on it, so the three names share one state (see tests/VideoClient.Tests).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define MAX_CAMERAS 16
#define MAX_SESSIONS 32
#define MAX_AV 64
#define MAX_IOCTRL 256

#define IOTC_ER_INVALID_SID -14
#define IOTC_ER_UNKNOWN_DEVICE -15
#define IOTC_ER_EXCEED_MAX_SESSION -18
#define AV_ER_INVALID_ARG -20000
#define AV_ER_BUFPARA_MAXSIZE_INSUFF -20001
#define AV_ER_EXCEED_MAX_CHANNEL -20002
#define AV_ER_WRONG_VIEWACCorPWD -20009
#define AV_ER_TIMEOUT -20011
#define AV_ER_DATA_NOREADY -20012

#define IPCAM_START 0x1FF
#define IPCAM_STOP 0x2FF
#define IPCAM_AUDIOSTART 0x300
#define IPCAM_AUDIOSTOP 0x301
#define IPCAM_SPEAKERSTART 0x350
#define IPCAM_SPEAKERSTOP 0x351

#define VIDEO_FRAME_MS 40
#define VIDEO_FRAME_SIZE 1024
#define AUDIO_FRAME_MS 20
#define AUDIO_FRAME_SIZE 160

typedef struct {
    unsigned short codec_id;
    unsigned char flags, cam_index, onlineNum, reserve1[3];
    unsigned int reserve2, timestamp;
} FRAMEINFO_t;

typedef struct {
    unsigned char Mode, CorD;
    char UID[21], RemoteIP[17];
    unsigned short RemotePort;
    unsigned int TX_Packetcount, RX_Packetcount, IOTCVersion;
    unsigned short VID, PID, GID;
    unsigned char NatType, isSecure;
} st_SInfo;

typedef struct {
    char uid[64], account[64], password[64];
    int video_on, audio_on;
    long long video_start, audio_start;
    unsigned int video_sent, audio_sent;
    int speaker_channel;
    int last_type, last_size;
    unsigned char last_data[MAX_IOCTRL];
} camera;

typedef struct {
    int used, camera, next_channel;
    unsigned char keep_alive[20];
    int keep_alive_size;
} session;

typedef struct {
    int used, sid;
} av_channel;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static camera cameras[MAX_CAMERAS];
static int camera_count;
static session sessions[MAX_SESSIONS];
static av_channel avs[MAX_AV];
static int next_player = 1;

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static void put_u32(unsigned char *p, unsigned int v)
{
    p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24;
}

static unsigned int get_u32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24;
}

/* Finds the camera in tutk_cameras.txt beside this library; -1 if it is not there. */
static int find_camera(const char *uid)
{
    Dl_info info;
    char path[4096], line[256], u[64], a[64], p[64];
    int i;
    if (!uid || !dladdr((void *)find_camera, &info) || strlen(info.dli_fname) > 4000)
        return -1;
    strcpy(path, info.dli_fname);
    char *slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, "tutk_cameras.txt");
    FILE *f = fopen(path, "r");
    if (!f)
        return -1;
    int found = -1;
    while (found < 0 && fgets(line, sizeof line, f)) {
        if (sscanf(line, "%63s %63s %63s", u, a, p) != 3 || strcmp(u, uid) != 0)
            continue;
        for (i = 0; i < camera_count && strcmp(cameras[i].uid, u) != 0; i++)
            ;
        if (i == camera_count) {
            if (camera_count == MAX_CAMERAS)
                break;
            memset(&cameras[i], 0, sizeof cameras[i]);
            strcpy(cameras[i].uid, u);
            camera_count++;
        }
        strcpy(cameras[i].account, a);
        strcpy(cameras[i].password, p);
        found = i;
    }
    fclose(f);
    return found;
}

static camera *session_camera(int sid)
{
    if (sid < 0 || sid >= MAX_SESSIONS || !sessions[sid].used || sessions[sid].camera < 0)
        return NULL;
    return &cameras[sessions[sid].camera];
}

static camera *av_camera(int av)
{
    if (av < 0 || av >= MAX_AV || !avs[av].used)
        return NULL;
    return session_camera(avs[av].sid);
}

static int new_av(int sid)
{
    for (int i = 0; i < MAX_AV; i++)
        if (!avs[i].used) {
            avs[i].used = 1;
            avs[i].sid = sid;
            return i;
        }
    return AV_ER_EXCEED_MAX_CHANNEL;
}

/* ---- IOTCAPIs ---- */

int IOTC_Initialize2(unsigned short port) { return 0; }

void IOTC_DeInitialize(void) { }

int IOTC_Get_SessionID(void)
{
    pthread_mutex_lock(&lock);
    int sid = IOTC_ER_EXCEED_MAX_SESSION;
    for (int i = 0; i < MAX_SESSIONS; i++)
        if (!sessions[i].used) {
            memset(&sessions[i], 0, sizeof sessions[i]);
            sessions[i].used = 1;
            sessions[i].camera = -1;
            sessions[i].next_channel = 1;
            sid = i;
            break;
        }
    pthread_mutex_unlock(&lock);
    return sid;
}

int IOTC_Connect_ByUID_Parallel(const char *uid, int sid)
{
    pthread_mutex_lock(&lock);
    int ret = IOTC_ER_INVALID_SID;
    if (sid >= 0 && sid < MAX_SESSIONS && sessions[sid].used) {
        sessions[sid].camera = find_camera(uid);
        ret = sessions[sid].camera < 0 ? IOTC_ER_UNKNOWN_DEVICE : sid;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int IOTC_Session_Check(int sid, st_SInfo *info)
{
    pthread_mutex_lock(&lock);
    camera *c = session_camera(sid);
    memset(info, 0, sizeof *info);
    if (c) {
        snprintf(info->UID, sizeof info->UID, "%s", c->uid);
        strcpy(info->RemoteIP, "127.0.0.1");
        info->RemotePort = 32100;
    }
    pthread_mutex_unlock(&lock);
    return c ? 0 : IOTC_ER_INVALID_SID;
}

int IOTC_Connect_Stop_BySID(int sid) { return 0; }

void IOTC_Session_Close(int sid)
{
    pthread_mutex_lock(&lock);
    if (sid >= 0 && sid < MAX_SESSIONS)
        sessions[sid].used = 0;
    pthread_mutex_unlock(&lock);
}

int IOTC_Session_Get_Free_Channel(int sid)
{
    pthread_mutex_lock(&lock);
    int ch = session_camera(sid) ? sessions[sid].next_channel++ : IOTC_ER_INVALID_SID;
    pthread_mutex_unlock(&lock);
    return ch;
}

int IOTC_Session_Channel_ON(int sid, unsigned char ch)
{
    return session_camera(sid) ? 0 : IOTC_ER_INVALID_SID;
}

int IOTC_Session_Channel_OFF(int sid, unsigned char ch)
{
    return session_camera(sid) ? 0 : IOTC_ER_INVALID_SID;
}

/* A keep-alive [session id][index][phone id] is answered with
 * [session id][index][session id][calling status][phone id]. */
int IOTC_Session_Write(int sid, const unsigned char *buf, int size, unsigned char ch)
{
    pthread_mutex_lock(&lock);
    camera *c = session_camera(sid);
    if (c && size >= 12) {
        unsigned char *r = sessions[sid].keep_alive;
        memcpy(r, buf, 8);
        memcpy(r + 8, buf, 4);
        put_u32(r + 12, c->speaker_channel ? 2 : 0);
        memcpy(r + 16, buf + 8, 4);
        sessions[sid].keep_alive_size = 20;
    }
    pthread_mutex_unlock(&lock);
    return c ? size : IOTC_ER_INVALID_SID;
}

int IOTC_Session_Read(int sid, unsigned char *buf, int max, unsigned int timeout, unsigned char ch)
{
    pthread_mutex_lock(&lock);
    int ret = IOTC_ER_INVALID_SID;
    if (session_camera(sid)) {
        ret = sessions[sid].keep_alive_size < max ? sessions[sid].keep_alive_size : max;
        memcpy(buf, sessions[sid].keep_alive, ret);
        sessions[sid].keep_alive_size = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

/* Test hook: the last control message the camera received. */
int tutk_stub_last_ioctrl(const char *uid, int *type, unsigned char *buf, int max)
{
    pthread_mutex_lock(&lock);
    int ret = -1;
    for (int i = 0; i < camera_count; i++)
        if (strcmp(cameras[i].uid, uid) == 0) {
            *type = cameras[i].last_type;
            ret = cameras[i].last_size < max ? cameras[i].last_size : max;
            memcpy(buf, cameras[i].last_data, ret);
        }
    pthread_mutex_unlock(&lock);
    return ret;
}

/* ---- AVAPIs ---- */

int avInitialize(int max_channels) { return max_channels; }

int avDeInitialize(void) { return 0; }

int avClientStart(int sid, const char *account, const char *password, unsigned int timeout,
                  unsigned int *serv_type, unsigned char ch)
{
    pthread_mutex_lock(&lock);
    camera *c = session_camera(sid);
    int ret = IOTC_ER_INVALID_SID;
    *serv_type = 0;
    if (c && (!account || !password || strcmp(c->account, account) || strcmp(c->password, password)))
        ret = AV_ER_WRONG_VIEWACCorPWD;
    else if (c)
        ret = new_av(sid);
    pthread_mutex_unlock(&lock);
    return ret;
}

void avClientStop(int av)
{
    pthread_mutex_lock(&lock);
    if (av >= 0 && av < MAX_AV)
        avs[av].used = 0;
    pthread_mutex_unlock(&lock);
}

int avSendIOCtrl(int av, int type, const unsigned char *data, int size)
{
    pthread_mutex_lock(&lock);
    camera *c = av_camera(av);
    if (c) {
        c->last_type = type;
        c->last_size = size < MAX_IOCTRL ? size : MAX_IOCTRL;
        memcpy(c->last_data, data, c->last_size);
        switch (type) {
        case IPCAM_START:
            c->video_on = 1; c->video_start = now_ms(); c->video_sent = 0;
            break;
        case IPCAM_STOP:
            c->video_on = 0;
            break;
        case IPCAM_AUDIOSTART:
            c->audio_on = 1; c->audio_start = now_ms(); c->audio_sent = 0;
            break;
        case IPCAM_AUDIOSTOP:
            c->audio_on = 0;
            break;
        case IPCAM_SPEAKERSTART:
            c->speaker_channel = size >= 4 ? (int)get_u32(data) : 0;
            break;
        case IPCAM_SPEAKERSTOP:
            c->speaker_channel = 0;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return c ? 0 : AV_ER_INVALID_ARG;
}

/* Copies numbered frame n of size bytes into buf; returns the size or an error. */
static int frame(unsigned int n, int size, unsigned char *buf, int max, void *info, int info_max,
                 unsigned short codec)
{
    FRAMEINFO_t fi;
    if (max < size || info_max < (int)sizeof fi)
        return AV_ER_BUFPARA_MAXSIZE_INSUFF;
    memset(buf, 0, size);
    put_u32(buf, n);
    memset(&fi, 0, sizeof fi);
    fi.codec_id = codec;
    fi.flags = n % 25 == 0;
    fi.timestamp = (unsigned int)now_ms();
    memcpy(info, &fi, sizeof fi);
    return size;
}

int avRecvFrameData2(int av, unsigned char *buf, int max, int *actual, int *expected, void *info,
                     int info_max, int *actual_info, int *index)
{
    pthread_mutex_lock(&lock);
    camera *c = av_camera(av);
    int ret = c ? AV_ER_DATA_NOREADY : AV_ER_INVALID_ARG;
    if (c && c->video_on && (now_ms() - c->video_start) / VIDEO_FRAME_MS >= c->video_sent) {
        ret = frame(c->video_sent, VIDEO_FRAME_SIZE, buf, max, info, info_max, 78 /* H.264 */);
        if (ret > 0) {
            *actual = *expected = ret;
            *actual_info = sizeof(FRAMEINFO_t);
            *index = c->video_sent++;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int avCheckAudioBuf(int av)
{
    pthread_mutex_lock(&lock);
    camera *c = av_camera(av);
    int ret = AV_ER_INVALID_ARG;
    if (c)
        ret = c->audio_on ? (int)((now_ms() - c->audio_start) / AUDIO_FRAME_MS + 1 - c->audio_sent) : 0;
    pthread_mutex_unlock(&lock);
    return ret;
}

int avRecvAudioData(int av, unsigned char *buf, int max, void *info, int info_max, int *index)
{
    pthread_mutex_lock(&lock);
    camera *c = av_camera(av);
    int ret = c ? AV_ER_DATA_NOREADY : AV_ER_INVALID_ARG;
    if (c && c->audio_on && (now_ms() - c->audio_start) / AUDIO_FRAME_MS >= c->audio_sent) {
        ret = frame(c->audio_sent, AUDIO_FRAME_SIZE, buf, max, info, info_max, 0x8A /* G.711 */);
        if (ret > 0)
            *index = c->audio_sent++;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int avClientCleanLocalBuf(int av)
{
    return av_camera(av) ? 0 : AV_ER_INVALID_ARG;
}

/* The camera connects back on the channel SPEAKERSTART named; any other channel times out. */
int avServStart(int sid, const char *account, const char *password, unsigned int timeout,
                unsigned int serv_type, unsigned char ch)
{
    pthread_mutex_lock(&lock);
    camera *c = session_camera(sid);
    int ret = IOTC_ER_INVALID_SID;
    if (c)
        ret = c->speaker_channel == ch && ch != 0 ? new_av(sid) : AV_ER_TIMEOUT;
    pthread_mutex_unlock(&lock);
    return ret;
}

int avServStop(int av)
{
    avClientStop(av);
    return 0;
}

int avSendAudioData(int av, const unsigned char *data, int size, const void *info, int info_size)
{
    return av_camera(av) ? 0 : AV_ER_INVALID_ARG;
}

/* ---- imivideoplayerlib: accepts and drops the frames it is given ---- */

int VideoPlayer_StartRealPlayer4Input(int hwnd, void *callback, int user, int *handle, int resv)
{
    pthread_mutex_lock(&lock);
    *handle = next_player++;
    pthread_mutex_unlock(&lock);
    return 0;
}

int VideoPlayer_InputData(int handle, const void *data, int size, const void *info, int type)
{
    return handle > 0 && handle < next_player ? 0 : 8;
}

int VideoPlayer_StopRealPlayer(int handle, int resv)
{
    return 0;
}
