#!/usr/bin/env python3
"""Stand-in for the update server (update.example) and the file server (files.example).

Usage: python3 stubs/update_server.py FOLDER [PORT]

Serves FOLDER on 127.0.0.1 (PORT 0 or none: a free port, printed on start):
  /update.ashx?softid=N   a JSON object of each file's path under FOLDER/AppN/ to its MD5 in
                          upper-case hex ("{}" where there are none)
  /WeChat/AppN/PATH       the bytes of that file
  anything else           404
The dialog reaches it through the proxy setting: http_proxy=http://127.0.0.1:PORT.
"""
import hashlib, http.server, json, os, sys, urllib.parse

FOLDER = sys.argv[1]


def file_list(softid):
    app = os.path.join(FOLDER, "App" + softid)
    files = {}
    for top, _, names in os.walk(app):
        for name in names:
            full = os.path.join(top, name)
            with open(full, "rb") as f:
                files[os.path.relpath(full, app).replace(os.sep, "/")] = hashlib.md5(f.read()).hexdigest().upper()
    return files


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        parts = url.path.split("/", 3)
        if url.path == "/update.ashx":
            softid = urllib.parse.parse_qs(url.query).get("softid", [""])[0]
            self.answer(json.dumps(file_list(softid)).encode())
        elif len(parts) == 4 and parts[1] == "WeChat" and parts[2].startswith("App") \
                and parts[3] in file_list(parts[2][3:]):
            with open(os.path.join(FOLDER, parts[2], parts[3]), "rb") as f:
                self.answer(f.read())
        else:
            self.send_error(404)

    def answer(self, body):
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 0), Handler)
print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
server.serve_forever()
