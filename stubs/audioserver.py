"""Stand-in for the dubbing audio server: GET ...?file=NAME answers with the bytes of NAME from
FOLDER when the request carries "Authorization: Bearer KEY" (401 otherwise), and 404 when there
is no such file. Listens on 127.0.0.1 only.

Usage: python3 audioserver.py FOLDER KEY PORT"""
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

folder, key, port = sys.argv[1], sys.argv[2], int(sys.argv[3])


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.headers.get("Authorization") != "Bearer " + key:
            return self.send_error(401)
        name = parse_qs(urlsplit(self.path).query).get("file", [""])[0]
        path = os.path.join(folder, os.path.basename(name))
        if not os.path.isfile(path):
            return self.send_error(404)
        with open(path, "rb") as recording:
            body = recording.read()
        self.send_response(200)
        self.send_header("Content-Type", "audio/wav")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", port), Handler).serve_forever()
