"""Stand-in for the download site (stubs/update-site): serves this folder on 127.0.0.1 like
python3 -m http.server, and answers "Range: bytes=N-" with 206 and the bytes from N, as a real
download site does when URLDownload.Download_ResumeBreakPoint resumes a partial file.
Usage: python3 stubs/update-site/serve.py [port]   (port 8000 when none is given)"""
import os
import re
import sys
from functools import partial
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer


class Handler(SimpleHTTPRequestHandler):
    def send_head(self):
        path = self.translate_path(self.path)
        m = re.fullmatch(r"bytes=(\d+)-", self.headers.get("Range", ""))
        # Without such a range, or one from past the end, the whole file as http.server sends it.
        if not m or not os.path.isfile(path) or int(m.group(1)) >= os.path.getsize(path):
            return super().send_head()
        start, size = int(m.group(1)), os.path.getsize(path)
        f = open(path, "rb")
        f.seek(start)
        self.send_response(206)
        self.send_header("Content-Type", self.guess_type(path))
        self.send_header("Content-Range", "bytes %d-%d/%d" % (start, size - 1, size))
        self.send_header("Content-Length", str(size - start))
        self.end_headers()
        return f


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8000
handler = partial(Handler, directory=os.path.dirname(os.path.abspath(__file__)))
ThreadingHTTPServer(("127.0.0.1", port), handler).serve_forever()
