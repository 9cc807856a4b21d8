#!/usr/bin/env python3
"""Stand-in for the game's admin server, which can't be had here.

Answers GET /admin/getData.php?id=N with the text of adserver/N.txt beside this file (the ad
settings, entries key-;-value joined by -:-), on 127.0.0.1 at the port given on the command line.
"""
import http.server, os, sys, urllib.parse

HERE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "adserver")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        ids = urllib.parse.parse_qs(url.query).get("id", [""])
        path = os.path.join(HERE, ids[0] + ".txt")
        if url.path != "/admin/getData.php" or not ids[0].isdigit() or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
