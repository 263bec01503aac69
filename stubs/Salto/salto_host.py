#!/usr/bin/env python3
"""Stand-in for the Salto access-control host (stubs/Salto).

The Salto host cannot be had here. This plain stand-in, Python 3 standard library only, does
toward SaltoGateway (032) what the gateway's code expects of its host, worked out from that code:

  * it connects as a TCP client to the gateway's listening port (setting SaltoListeningPort,
    default 8101) and keeps that connection up, reconnecting when it drops; every lock event goes
    out on it as a JSON array of notifications (the gateway reads a message up to its closing
    ']' and deserializes a List<SaltoNotification>): OperationID, OperationDescription,
    EventDateTime, DoorExtID, DoorName, DoorGPF1-2, UserName, UserCardSerialNumber, UserGPF1-5;
  * it answers HTTP on 127.0.0.1 (setting SaltoServer, e.g. http://127.0.0.1:8102/), which the
    gateway polls with a GET and counts as up on status 200.

It holds real state: doors, users with the keys encoded for them (doors they open, expiry) and
the state of each door. The locks are the physical side; the HTTP URLs below play it: a key held
to a door (the lock checks the key and reports an opening or a refusal), a door closed, a door
going offline/online, a raw lock event.

Usage:
  python3 stubs/Salto/salto_host.py --http-port 8102 --gateway-port 8101 --door 101:Room101 --door 102:Room102
HTTP (JSON bodies):
  GET  /                              host up
  GET  /state                         doors, users, connection
  POST /users     {"userName","cardSerialNumber","doors":[extIDs],"expires":"YYYY-MM-DDTHH:MM:SS",
                   "gpf":["",...]}  -> the user with the key encoded
  DELETE /users/<cardSerialNumber>   key cancelled
  POST /doors/<extID>/key    {"cardSerialNumber"}  -> {"operationID", "opened", "sent"}
  POST /doors/<extID>/close  {"cardSerialNumber"?}
  POST /doors/<extID>/online {"online": true|false}
  POST /doors/<extID>/event  {"operationID": n}
"""
import argparse
import datetime as dt
import json
import socket
import sys
import threading
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

# Lock operation codes with the descriptions the product gives them (SALTO_EVENT seed rows).
DESCRIPTIONS = {
    17: "Door opened (key)",
    33: "Door closed (key)",
    82: "Opening not allowed: key expired",
    92: "Opening not allowed: no authorization",
    96: "Opening not allowed: key cancelled",
    1000: "Communication with the device reestablished",
    1001: "Communication with the device lost",
}
DOOR_OPENED_KEY = 17
DOOR_CLOSED_KEY = 33
KEY_EXPIRED = 82
NO_AUTHORIZATION = 92
DEVICE_ONLINE = 1000
DEVICE_OFFLINE = 1001


class HostError(Exception):
    def __init__(self, status, message):
        super().__init__(message)
        self.status = status


class SaltoHost:
    def __init__(self, doors, gateway_port):
        self.lock = threading.Lock()
        self.doors = {ext: {"DoorExtID": ext, "DoorName": name, "DoorGPF1": "", "DoorGPF2": "",
                            "open": False, "online": True} for ext, name in doors}
        self.users = {}            # card serial -> user
        self.cancelled = set()
        self.gateway_port = gateway_port
        self.sock = None
        self.sent = 0
        threading.Thread(target=self.keep_connected, daemon=True).start()

    # ---- link to the gateway ---------------------------------------------------------------

    def keep_connected(self):
        while True:
            with self.lock:
                connected = self.sock is not None
            if not connected:
                try:
                    s = socket.create_connection(("127.0.0.1", self.gateway_port), timeout=5)
                    s.settimeout(None)
                    with self.lock:
                        self.sock = s
                    sys.stderr.write("salto: connected to gateway port %d\n" % self.gateway_port)
                    threading.Thread(target=self.drain, args=(s,), daemon=True).start()
                except OSError:
                    pass
            time.sleep(2)

    def drain(self, s):
        """Reads whatever the gateway sends, and notices when it closes the link."""
        try:
            while s.recv(4096):
                pass
        except OSError:
            pass
        self.drop(s)

    def drop(self, s):
        with self.lock:
            if self.sock is s:
                self.sock = None
        try:
            s.close()
        except OSError:
            pass

    def send(self, notifications):
        data = json.dumps(notifications).encode("utf-8")
        with self.lock:
            s = self.sock
        if s is None:
            return False
        try:
            s.sendall(data)
            with self.lock:
                self.sent += 1
            return True
        except OSError:
            self.drop(s)
            return False

    # ---- the locks ---------------------------------------------------------------------------

    def door(self, ext):
        door = self.doors.get(ext)
        if door is None:
            raise HostError(404, "door %s not found" % ext)
        return door

    def notification(self, door, code, user=None):
        user = user or {}
        gpf = list(user.get("gpf", [])) + [""] * 5
        return {"OperationID": code, "OperationDescription": DESCRIPTIONS.get(code, "Operation %d" % code),
                "EventDateTime": dt.datetime.now().strftime("%Y-%m-%dT%H:%M:%S"),
                "DoorExtID": door["DoorExtID"], "DoorName": door["DoorName"],
                "DoorGPF1": door["DoorGPF1"], "DoorGPF2": door["DoorGPF2"],
                "UserName": user.get("userName", ""), "UserCardSerialNumber": user.get("cardSerialNumber", ""),
                "UserGPF1": gpf[0], "UserGPF2": gpf[1], "UserGPF3": gpf[2], "UserGPF4": gpf[3], "UserGPF5": gpf[4]}

    def encode_key(self, body):
        if not isinstance(body, dict) or not body.get("cardSerialNumber") or not body.get("userName"):
            raise HostError(400, "userName and cardSerialNumber are required")
        doors = [str(d) for d in body.get("doors", [])]
        with self.lock:
            for ext in doors:
                self.door(ext)
        expires = body.get("expires")
        if expires is not None:
            try:
                dt.datetime.strptime(expires, "%Y-%m-%dT%H:%M:%S")
            except (TypeError, ValueError):
                raise HostError(400, "expires must be YYYY-MM-DDTHH:MM:SS")
        user = {"userName": body["userName"], "cardSerialNumber": str(body["cardSerialNumber"]),
                "doors": doors, "expires": expires, "gpf": [str(g) for g in body.get("gpf", [])][:5]}
        with self.lock:
            self.users[user["cardSerialNumber"]] = user
            self.cancelled.discard(user["cardSerialNumber"])
        return user

    def cancel_key(self, serial):
        with self.lock:
            if serial not in self.users:
                raise HostError(404, "key %s not found" % serial)
            del self.users[serial]
            self.cancelled.add(serial)
        return {}

    def key_at_door(self, ext, body):
        serial = str((body or {}).get("cardSerialNumber", ""))
        with self.lock:
            door = self.door(ext)
            if not door["online"]:
                raise HostError(409, "door %s is offline" % ext)
            user = self.users.get(serial)
            if user is None:
                code = 96 if serial in self.cancelled else NO_AUTHORIZATION
                user = {"userName": "", "cardSerialNumber": serial}
            elif ext not in user["doors"]:
                code = NO_AUTHORIZATION
            elif user["expires"] and dt.datetime.strptime(user["expires"], "%Y-%m-%dT%H:%M:%S") < dt.datetime.now():
                code = KEY_EXPIRED
            else:
                code = DOOR_OPENED_KEY
                door["open"] = True
            note = self.notification(door, code, user)
        return {"operationID": code, "opened": code == DOOR_OPENED_KEY, "sent": self.send([note])}

    def close_door(self, ext, body):
        serial = str((body or {}).get("cardSerialNumber", ""))
        with self.lock:
            door = self.door(ext)
            door["open"] = False
            note = self.notification(door, DOOR_CLOSED_KEY, self.users.get(serial))
        return {"operationID": DOOR_CLOSED_KEY, "sent": self.send([note])}

    def set_online(self, ext, body):
        if not isinstance(body, dict) or "online" not in body:
            raise HostError(400, "online is required")
        with self.lock:
            door = self.door(ext)
            door["online"] = bool(body["online"])
            note = self.notification(door, DEVICE_ONLINE if door["online"] else DEVICE_OFFLINE)
        return {"operationID": note["OperationID"], "sent": self.send([note])}

    def raw_event(self, ext, body):
        try:
            code = int(body["operationID"])
        except (KeyError, TypeError, ValueError):
            raise HostError(400, "operationID is required")
        with self.lock:
            note = self.notification(self.door(ext), code)
        return {"operationID": code, "sent": self.send([note])}

    def state(self):
        with self.lock:
            return {"gatewayConnected": self.sock is not None, "messagesSent": self.sent,
                    "doors": list(self.doors.values()), "users": list(self.users.values())}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "SaltoHostStandIn/1.0"

    def log_message(self, fmt, *args):
        sys.stderr.write("salto: %s\n" % (fmt % args))

    def reply(self, status, obj):
        data = json.dumps(obj).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.dispatch("GET")

    def do_POST(self):
        self.dispatch("POST")

    def do_DELETE(self):
        self.dispatch("DELETE")

    def dispatch(self, method):
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length) if length > 0 else b""
        host = self.server.host
        try:
            body = json.loads(raw.decode("utf-8")) if raw else {}
        except (ValueError, UnicodeDecodeError):
            self.reply(400, {"error": "the body is not JSON"})
            return
        parts = [urllib.parse.unquote(p) for p in urllib.parse.urlsplit(self.path).path.strip("/").split("/") if p]
        try:
            if method == "GET" and not parts:
                self.reply(200, {"name": "Salto host stand-in"})
            elif method == "GET" and parts == ["state"]:
                self.reply(200, host.state())
            elif method == "POST" and parts == ["users"]:
                self.reply(200, host.encode_key(body))
            elif method == "DELETE" and len(parts) == 2 and parts[0] == "users":
                self.reply(200, host.cancel_key(parts[1]))
            elif method == "POST" and len(parts) == 3 and parts[0] == "doors":
                action = {"key": host.key_at_door, "close": host.close_door,
                          "online": host.set_online, "event": host.raw_event}.get(parts[2])
                if action is None:
                    raise HostError(404, "no such action")
                self.reply(200, action(parts[1], body))
            else:
                raise HostError(404, "no such resource")
        except HostError as e:
            self.reply(e.status, {"error": str(e)})


def main():
    parser = argparse.ArgumentParser(description="Salto host stand-in")
    parser.add_argument("--http-port", type=int, required=True, help="port of the host's web service")
    parser.add_argument("--gateway-port", type=int, default=8101, help="SaltoGateway listening port")
    parser.add_argument("--door", action="append", default=[], help="extID:name, repeatable")
    args = parser.parse_args()
    doors = [tuple(d.split(":", 1)) if ":" in d else (d, d) for d in args.door]
    server = ThreadingHTTPServer(("127.0.0.1", args.http_port), Handler)
    server.daemon_threads = True
    server.host = SaltoHost(doors, args.gateway_port)
    sys.stderr.write("salto: web service on 127.0.0.1:%d, gateway port %d\n" % (args.http_port, args.gateway_port))
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
