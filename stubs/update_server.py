#!/usr/bin/env python3
"""Stand-in for the launcher's update server, which is not here.

Usage: update_server.py PORT VERSION RELEASE [SECONDS]

Answers the updater's version query with VERSION, the update file's name and its address, and serves
that file. RELEASE is a folder, whose files are packed into a zip, or a file, served as it is; both are
read at each request, so a missing file is not found. SECONDS spreads the sending of the file over that
time. PORT 0 takes a free port; the port is printed first. The updater reaches this server through
http_proxy, so requests come in proxy form for the updater's own host, which the answers keep.
"""
import io
import json
import os
import sys
import time
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

port, version, release = int(sys.argv[1]), sys.argv[2], sys.argv[3]
seconds = float(sys.argv[4]) if len(sys.argv) > 4 else 0
file = "update-%s.zip" % version if os.path.isdir(release) else os.path.basename(release)


def update():
    if not os.path.isdir(release):
        with open(release, "rb") as f:
            return f.read()
    data = io.BytesIO()
    with zipfile.ZipFile(data, "w", zipfile.ZIP_DEFLATED) as z:
        for name in sorted(os.listdir(release)):
            if os.path.isfile(os.path.join(release, name)):
                z.write(os.path.join(release, name), name)
    return data.getvalue()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        pause = 0
        if url.path == "/query/launcher/version.php":
            host = url.netloc or self.headers["Host"]
            body = json.dumps({"version": version, "file": file,
                               "download": "http://%s/files/%s" % (host, file)}).encode()
        elif url.path == "/files/" + file:
            try:
                body = update()
            except OSError:
                return self.send_error(404)
            pause = seconds / 20
        else:
            return self.send_error(404)
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        step = max(1, -(-len(body) // 20))
        for i in range(0, len(body), step):
            self.wfile.write(body[i:i + step])
            self.wfile.flush()
            time.sleep(pause)


server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
