# Stand-in joystick device (no input device can be plugged into these machines): serves evdev
# device nodes through FUSE, writes the matching sysfs tree and udev data, and tells libudev's
# monitor of devices added and removed, so that libudev, open, ioctl, read and write run for real
# against it. Driven by one command a line, from a script file and a control FIFO:
#   add ID vendor=HEX product=HEX name=NAME [keys=A-B,C] [abs=CODE:MIN:MAX,...] [rel=CODE,...]
#       [ff=1] [joystick=1]
#   remove ID
#   key|abs|rel ID CODE VALUE      (each followed by EV_SYN/SYN_REPORT)
#   wait SECONDS
# Logs devices added and removed, opens, releases, effect uploads and play requests to the log file.
import ctypes, errno, os, shlex, socket, stat, struct, sys, threading, time
from fusepy import FUSE, FuseOSError, Operations

EV_SYN, EV_KEY, EV_REL, EV_ABS, EV_FF = 0, 1, 2, 3, 0x15
FF_RUMBLE = 0x50
TYPES = {'key': EV_KEY, 'rel': EV_REL, 'abs': EV_ABS}

lock = threading.RLock()
devices = {}   # id -> Device
numbers = {}   # id -> the number it keeps across removal
seqnum = [0]
log_file = None


def log(line):
    with lock:
        log_file.write(line + '\n')
        log_file.flush()


def write(path, text):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'w') as f:
        f.write(text)


def bitmap_hex(codes):
    # sysfs capabilities: 64-bit words, most significant first, separated by spaces.
    if not codes:
        return '0'
    words = [0] * (max(codes) // 64 + 1)
    for c in codes:
        words[c // 64] |= 1 << (c % 64)
    return ' '.join('%x' % w for w in reversed(words)).lstrip('0 ') or '0'


def bitmap_bytes(codes, size):
    data = bytearray(size)
    for c in codes:
        if c // 8 < size:
            data[c // 8] |= 1 << (c % 8)
    return bytes(data)


def murmur2(data, seed=0):
    m, length = 0x5bd1e995, len(data)
    h = (seed ^ length) & 0xffffffff
    i = 0
    while length - i >= 4:
        k = struct.unpack_from('<I', data, i)[0]
        k = (k * m) & 0xffffffff
        k ^= k >> 24
        k = (k * m) & 0xffffffff
        h = ((h * m) & 0xffffffff) ^ k
        i += 4
    rest = length - i
    if rest == 3:
        h ^= data[i + 2] << 16
    if rest >= 2:
        h ^= data[i + 1] << 8
    if rest >= 1:
        h ^= data[i]
        h = (h * m) & 0xffffffff
    h ^= h >> 13
    h = (h * m) & 0xffffffff
    h ^= h >> 15
    return h


class Device:
    def __init__(self, dev_id, number, opts):
        self.id, self.number = dev_id, number
        self.vendor, self.product = int(opts.get('vendor', '0'), 16), int(opts.get('product', '0'), 16)
        self.name = opts.get('name', dev_id)
        self.keys = []
        for part in filter(None, opts.get('keys', '').split(',')):
            a, _, b = part.partition('-')
            self.keys += range(int(a), int(b or a) + 1)
        self.abs = {}
        for part in filter(None, opts.get('abs', '').split(',')):
            code, lo, hi = (int(x) for x in part.split(':'))
            self.abs[code] = [0 if lo < 0 < hi else (lo + hi + 1) // 2, lo, hi]  # centred
        self.rel = [int(x) for x in filter(None, opts.get('rel', '').split(','))]
        self.ff = opts.get('ff') == '1'
        self.joystick = opts.get('joystick') == '1'
        self.pressed = set()
        self.queue = []

    @property
    def event(self):
        return 'event%d' % self.number

    @property
    def input_path(self):
        return '/sys/devices/virtual/input/input%d' % self.number

    def types(self):
        t = [EV_SYN]
        t += [EV_KEY] if self.keys else []
        t += [EV_REL] if self.rel else []
        t += [EV_ABS] if self.abs else []
        t += [EV_FF] if self.ff else []
        return t

    def write_sysfs(self):
        p, n = self.input_path, self.number
        write(p + '/name', self.name + '\n')
        for field, value in (('vendor', self.vendor), ('product', self.product), ('bustype', 3), ('version', 0x111)):
            write(p + '/id/' + field, '%04x\n' % value)
        caps = {'ev': self.types(), 'key': self.keys, 'abs': list(self.abs), 'rel': self.rel,
                'ff': [FF_RUMBLE] if self.ff else [], 'msc': [], 'led': [], 'snd': [], 'sw': []}
        for cap, codes in caps.items():
            write(p + '/capabilities/' + cap, bitmap_hex(codes) + '\n')
        write(p + '/uevent', 'PRODUCT=3/%x/%x/111\nNAME="%s"\n' % (self.vendor, self.product, self.name))
        write(p + '/%s/uevent' % self.event, 'MAJOR=13\nMINOR=%d\nDEVNAME=input/%s\n' % (64 + n, self.event))
        write(p + '/%s/dev' % self.event, '13:%d\n' % (64 + n))
        for d in (p, p + '/' + self.event):
            os.symlink('/sys/class/input', d + '/subsystem')
        os.symlink(p, '/sys/class/input/input%d' % n)
        os.symlink(p + '/' + self.event, '/sys/class/input/' + self.event)
        props = 'E:ID_INPUT=1\n' + ('E:ID_INPUT_JOYSTICK=1\n' if self.joystick else '')
        write('/run/udev/data/+input:input%d' % n, 'I:1\n' + props)
        write('/run/udev/data/c13:%d' % (64 + n), 'I:1\n' + props)

    def remove_sysfs(self):
        n = self.number
        for link in ('/sys/class/input/input%d' % n, '/sys/class/input/' + self.event,
                     '/run/udev/data/+input:input%d' % n, '/run/udev/data/c13:%d' % (64 + n)):
            os.unlink(link)
        for root, dirs, files in os.walk(self.input_path, topdown=False):
            for f in files:
                os.unlink(os.path.join(root, f))
            for d in dirs:
                path = os.path.join(root, d)
                os.unlink(path) if os.path.islink(path) else os.rmdir(path)
        os.rmdir(self.input_path)

    def push(self, etype, code, value):
        now = time.time()
        sec, usec = int(now), int((now % 1) * 1e6)
        self.queue.append(struct.pack('llHHi', sec, usec, etype, code, value))
        self.queue.append(struct.pack('llHHi', sec, usec, EV_SYN, 0, 0))


def announce(action, dev):
    # A udev "add"/"remove" message to libudev monitors (netlink family 15, multicast group 2).
    seqnum[0] += 1
    props = ('ACTION=%s\0DEVPATH=%s\0SUBSYSTEM=input\0SEQNUM=%d\0DEVNAME=/dev/input/%s\0MAJOR=13\0MINOR=%d\0'
             % (action, dev.input_path[4:] + '/' + dev.event, seqnum[0], dev.event, 64 + dev.number)).encode()
    header = b'libudev\0' + struct.pack('>I', 0xfeedcafe) + struct.pack('=III', 40, 40, len(props)) \
        + struct.pack('>IIII', murmur2(b'input'), 0, 0, 0)
    s = socket.socket(socket.AF_NETLINK, socket.SOCK_RAW, 15)
    try:
        s.sendto(header + props, (0, 2))
    finally:
        s.close()


def command(line):
    words = shlex.split(line, comments=True)
    if not words:
        return
    verb, args = words[0], words[1:]
    with lock:
        if verb == 'add':
            opts = dict(w.split('=', 1) for w in args[1:])
            number = numbers.setdefault(args[0], len(numbers))
            dev = devices[args[0]] = Device(args[0], number, opts)
            dev.write_sysfs()
            announce('add', dev)
            log('add %s %s' % (dev.id, dev.event))
        elif verb == 'remove':
            dev = devices.pop(args[0])
            dev.remove_sysfs()
            announce('remove', dev)
            log('remove %s %s' % (dev.id, dev.event))
        elif verb in TYPES:
            dev, code, value = devices[args[0]], int(args[1]), int(args[2])
            if verb == 'abs':
                dev.abs[code][0] = value
            elif verb == 'key':
                (dev.pressed.add if value else dev.pressed.discard)(code)
            dev.push(TYPES[verb], code, value)
    if verb == 'wait':
        time.sleep(float(args[0]))


def run_lines(stream):
    for line in stream:
        try:
            command(line)
        except Exception as e:
            log('error: %r in %s' % (e, line.strip()))


class InputNodes(Operations):
    def __init__(self):
        self.handles, self.next_fh = {}, 1

    def find(self, path):
        for dev in devices.values():
            if '/' + dev.event == path:
                return dev
        raise FuseOSError(errno.ENOENT)

    def getattr(self, path, fh=None):
        if path == '/':
            return {'st_mode': stat.S_IFDIR | 0o755, 'st_nlink': 2}
        with lock:
            self.find(path)
        return {'st_mode': stat.S_IFREG | 0o660, 'st_nlink': 1, 'st_size': 0}

    def readdir(self, path, fh):
        with lock:
            return ['.', '..'] + [d.event for d in devices.values()]

    def open(self, path, flags):
        with lock:
            dev = self.find(path)
            fh, self.next_fh = self.next_fh, self.next_fh + 1
            self.handles[fh] = dev
            log('open %s %s' % (dev.event, dev.id))
            return fh

    def release(self, path, fh):
        with lock:
            dev = self.handles.pop(fh)
            log('release %s %s' % (dev.event, dev.id))
        return 0

    def read(self, path, size, offset, fh):
        with lock:
            dev = self.handles[fh]
            count = min(len(dev.queue), size // 24)
            if count == 0:
                raise FuseOSError(errno.EAGAIN)
            data, dev.queue = b''.join(dev.queue[:count]), dev.queue[count:]
            return data

    def write(self, path, data, offset, fh):
        with lock:
            dev = self.handles[fh]
            for i in range(0, len(data) - 23, 24):
                _, _, etype, code, value = struct.unpack_from('llHHi', data, i)
                if etype == EV_FF:
                    log('play %s effect=%d value=%d' % (dev.id, ctypes.c_int16(code).value, value))
        return len(data)

    def ioctl(self, path, cmd, arg, fh, flags, data):
        direction, size, nr = cmd >> 30, (cmd >> 16) & 0x3fff, cmd & 0xff
        if (cmd >> 8) & 0xff != ord('E'):
            raise FuseOSError(errno.ENOTTY)
        with lock:
            dev = self.handles[fh]
            if direction == 2 and 0x20 <= nr < 0x40:  # EVIOCGBIT
                codes = {0: dev.types(), EV_KEY: dev.keys, EV_REL: dev.rel, EV_ABS: list(dev.abs),
                         EV_FF: [FF_RUMBLE] if dev.ff else []}.get(nr - 0x20, [])
                out = bitmap_bytes(codes, size)
            elif direction == 2 and nr == 0x18:  # EVIOCGKEY
                out = bitmap_bytes(dev.pressed, size)
            elif direction == 2 and 0x40 <= nr < 0x80:  # EVIOCGABS
                if nr - 0x40 not in dev.abs:
                    raise FuseOSError(errno.EINVAL)
                value, lo, hi = dev.abs[nr - 0x40]
                out = struct.pack('6i', value, lo, hi, 0, 0, 0)[:size]
            elif direction == 2 and nr == 0x84:  # EVIOCGEFFECTS
                out = struct.pack('i', 16 if dev.ff else 0)
            elif direction == 1 and nr == 0x80:  # EVIOCSFF
                effect = ctypes.string_at(data, size)
                etype, eid = struct.unpack_from('Hh', effect, 0)
                strong, weak = struct.unpack_from('HH', effect, 16)
                log('upload %s type=0x%x id=%d strong=%d weak=%d' % (dev.id, etype, eid, strong, weak))
                return 0
            else:
                raise FuseOSError(errno.ENOTTY)
        ctypes.memmove(data, out, len(out))
        return 0


def main():
    mountpoint, fifo, log_path = sys.argv[1:4]
    global log_file
    log_file = open(log_path, 'a')
    script = sys.argv[4] if len(sys.argv) > 4 else None
    os.makedirs('/sys/class/input', exist_ok=True)
    os.makedirs('/sys/bus', exist_ok=True)
    os.makedirs('/run/udev/data', exist_ok=True)
    open('/run/udev/control', 'w').close()
    control = os.fdopen(os.open(fifo, os.O_RDWR), 'r')
    threading.Thread(target=run_lines, args=(control,), daemon=True).start()
    if script:
        threading.Thread(target=lambda: run_lines(open(script)), daemon=True).start()
    FUSE(InputNodes(), mountpoint, foreground=True, direct_io=True, nothreads=False, allow_other=False)


if __name__ == '__main__':
    main()
