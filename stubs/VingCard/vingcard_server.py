#!/usr/bin/env python3
"""Stand-in for the VingCard lock server's web API (stubs/VingCard).

The lock server is a host that cannot be had here. This plain HTTP server, Python 3 standard
library only, answers the calls that AssaAbloyClient (019) makes, worked out from that client:
URLs under api/v1, verbs, JSON shapes, the signed requests (Authorization "AWS <session>:<HMAC-SHA1
of the request with the session's access key>", X-Aah-Date, Content-MD5) and the error body
{"code": ..., "message": ...}. It binds 127.0.0.1 on the port given on its command line.

It holds real state and answers from it: users, sessions and their access keys, doors and the
radio nodes of their locks, cards encoded for doors, event callbacks with their queues, and
alarms. The locks themselves are the physical side of the system; the /standin/ URLs play it:
a card held to a lock (the lock checks the card against what was encoded and reports the event),
a lock going offline or back online (the alarm it raises or completes), a raw lock event.

Usage:
  python3 stubs/VingCard/vingcard_server.py --port 8085 --user admin:secret --door 12 --door 13
Client settings: Server "http://127.0.0.1:8085", Username "admin", Password "secret".

API (signed unless noted):
  GET    /                          server up (unsigned)
  POST   api/v1/sessions            {"username","password"} -> {"id","accessKey"} (unsigned)
  DELETE api/v1/sessions/<id>
  GET    api/v1/doors, api/v1/doors/<id>, api/v1/nodes
  GET    api/v1/alarms[?alarmType=a,b&updatedSince=yyyyMMddTHHmmssZ], api/v1/alarms/<id>
  POST   api/v1/callback            {"resources":{"events":{"eventCode":[...]}}} -> {"id"}
  GET    api/v1/callback/<id>       long poll -> {"resources":{"events":[...]}} or {"resources":{}}
  DELETE api/v1/callback/<id>
  POST   api/v1/cards               {"cardName","cardHolder","cardType":"guest"|"staff",
                                     "doors":[door ids],"expireTime":"yyyyMMddTHHmm"} -> card
  GET    api/v1/cards, api/v1/cards/<id>;  DELETE api/v1/cards/<id>
Physical side (unsigned):
  POST /standin/cards                  a card encoded at the desk encoder (body as api/v1/cards)
  POST /standin/doors/<doorID>/card    {"cardNameID": n}  -> {"eventCode": ..., "accepted": bool}
  POST /standin/doors/<doorID>/online  {"online": false|true}
  POST /standin/doors/<doorID>/event   {"eventCode": n}
  GET  /standin/state                  the whole state, for a look
"""
import argparse
import base64
import datetime as dt
import email.utils
import hashlib
import hmac
import json
import secrets
import sys
import threading
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

# Error codes of the API (the client's ErrorCode enum).
BAD_REQUEST_BODY = 40003
MISSING_PROPERTY = 40006
INVALID_ID = 40007
BAD_FORMAT_DATETIME = 40008
TIME_NOT_MATCH = 40101
BAD_CREDENTIALS = 40102
SESSION_NOT_FOUND = 40103
INVALID_SIGNATURE = 40104
INVALID_CONTENT_MD5 = 40105
INVALID_HEADER = 40106

# Lock event codes (BIG.Static.Gateways.AssaAbloy.DefaultEvents).
STAFF_CARD_ACCEPTED = 64
GUEST_CARD_ACCEPTED = 67
NO_ACCESS_TO_ROOM = 320
CARD_EXPIRED = 322
DOOR_OPENED = 912

# Alarm types (the client's AlarmType enum).
ALARM_GATEWAY_OFFLINE = 3011
ALARM_NODE_STOPPED_PINGING = 3048

CLOCK_TOLERANCE = dt.timedelta(minutes=15)


def utcnow():
    return dt.datetime.now(dt.timezone.utc).replace(tzinfo=None)


def event_time(t):
    return t.strftime("%Y%m%dT%H%M")


def alarm_time(t):
    return t.strftime("%Y%m%dT%H%M%SZ")


class ApiError(Exception):
    def __init__(self, status, code, message):
        super().__init__(message)
        self.status = status
        self.code = code
        self.message = message


class LockServer:
    """All the state of the lock server, behind one lock."""

    def __init__(self, users, door_ids, poll_timeout):
        self.lock = threading.Condition()
        self.users = dict(users)
        self.poll_timeout = poll_timeout
        self.sessions = {}          # id -> {"accessKey", "username"}
        self.callbacks = {}         # id -> {"session", "codes", "queue"}
        self.cards = {}             # id -> card
        self.alarms = {}            # id -> alarm
        self.doors = {}             # resource id -> door
        self.nodes = []
        self.next_session = 1
        self.next_callback = 1
        self.next_card = 1
        self.next_alarm = 16000
        self.registration = 0
        # One radio gateway carries every lock; the master node carries the gateway.
        gateway = {"id": "1", "children": [], "depth": 1, "role": "gateway", "name": "gateway-1",
                   "macAddress": "00:17:7A:01:00:01", "ipAddress": "127.0.0.1",
                   "ieeeAddress": "00:17:7A:01:00:00:00:01", "function": None}
        master = {"id": "0", "children": ["1"], "depth": 0, "role": "master", "name": "master",
                  "macAddress": "00:17:7A:01:00:00", "ipAddress": "127.0.0.1",
                  "ieeeAddress": "00:00:00:00:00:00:00:00", "function": None}
        self.nodes = [master, gateway]
        for n, door_id in enumerate(door_ids):
            rid = str(32768 + n)
            node_id = str(2 + n)
            ieee = "00:17:7A:01:00:00:%02X:%02X" % ((door_id >> 8) & 0xFF, door_id & 0xFF)
            self.doors[rid] = {
                "id": rid, "online": True, "doorID": door_id, "localName": "door_%d" % door_id,
                "doorName": "Door %d" % door_id, "doorGroup": "", "doorGroupID": 0, "doorType": 0,
                "openTime": 10000, "autoLock": False, "externalRelayMode": False, "allowOnOff": False,
                "exitButton": 0, "escapeReturnMode": 0, "exitButtonOpenTime": 0,
                "roomIntervalStart": "0", "roomIntervalStop": "2400", "doorCategory": "1",
                "_node": node_id}
            gateway["children"].append(node_id)
            self.nodes.append({"id": node_id, "children": [], "depth": 2, "role": "lock",
                               "name": "lock-%d" % door_id, "macAddress": None, "ipAddress": None,
                               "ieeeAddress": ieee,
                               "function": {"type": "door", "id": rid, "subtype": None}})

    # ---- sessions and signatures -------------------------------------------------------------

    def create_session(self, body):
        if not isinstance(body, dict) or "username" not in body or "password" not in body:
            raise ApiError(400, MISSING_PROPERTY, "username and password are required")
        with self.lock:
            if self.users.get(body["username"]) != body["password"]:
                raise ApiError(401, BAD_CREDENTIALS, "Bad credentials")
            sid = str(self.next_session)
            self.next_session += 1
            key = secrets.token_urlsafe(24)
            self.sessions[sid] = {"accessKey": key, "username": body["username"]}
            return {"id": sid, "accessKey": key}

    def check_signature(self, method, raw_path, headers, body_bytes):
        auth = headers.get("Authorization", "")
        if not auth.startswith("AWS ") or ":" not in auth:
            raise ApiError(401, INVALID_HEADER, "Authorization header missing or malformed")
        sid, signature = auth[4:].split(":", 1)
        with self.lock:
            session = self.sessions.get(sid)
        if session is None:
            raise ApiError(401, SESSION_NOT_FOUND, "Session %s not found" % sid)
        date = headers.get("X-Aah-Date")
        if date is None:
            raise ApiError(401, INVALID_HEADER, "X-Aah-Date header missing")
        try:
            sent = email.utils.parsedate_to_datetime(date)
        except (TypeError, ValueError):
            raise ApiError(400, BAD_FORMAT_DATETIME, "Bad X-Aah-Date: %s" % date)
        if abs(sent.astimezone(dt.timezone.utc).replace(tzinfo=None) - utcnow()) > CLOCK_TOLERANCE:
            raise ApiError(401, TIME_NOT_MATCH, "Client and server time do not match")
        md5 = headers.get("Content-MD5", "")
        if body_bytes:
            if md5 != base64.b64encode(hashlib.md5(body_bytes).digest()).decode():
                raise ApiError(400, INVALID_CONTENT_MD5, "Content-MD5 does not match the body")
        content_type = headers.get("Content-Type", "") if body_bytes else ""
        # Resource: the path, then the query's key=value pairs in sorted order.
        if "?" in raw_path:
            left, right = raw_path.split("?", 1)
            resource = left + "?" + "&".join(sorted(right.split("?")[0].split("&"), key=lambda s: (s.lower(), s)))
        else:
            resource = raw_path
        to_sign = "%s\n%s\n%s\n\nx-aah-date:%s\n%s" % (method, md5 if body_bytes else "", content_type, date, resource)
        expected = base64.b64encode(hmac.new(session["accessKey"].encode(), to_sign.encode(), hashlib.sha1).digest()).decode()
        if not hmac.compare_digest(expected, signature):
            raise ApiError(401, INVALID_SIGNATURE, "Invalid request signature")
        return sid

    def delete_session(self, sid, caller):
        with self.lock:
            if sid not in self.sessions:
                raise ApiError(404, INVALID_ID, "Session %s not found" % sid)
            del self.sessions[sid]
            for cid in [c for c, cb in self.callbacks.items() if cb["session"] == sid]:
                del self.callbacks[cid]
            self.lock.notify_all()
            return {}

    # ---- doors, nodes, cards -------------------------------------------------------------------

    @staticmethod
    def public(door):
        return {k: v for k, v in door.items() if not k.startswith("_")}

    def door_by_id(self, rid):
        door = self.doors.get(rid)
        if door is None:
            raise ApiError(404, INVALID_ID, "Door %s not found" % rid)
        return door

    def door_by_door_id(self, door_id):
        for door in self.doors.values():
            if door["doorID"] == door_id:
                return door
        raise ApiError(404, INVALID_ID, "Door %s not found" % door_id)

    def encode_card(self, body):
        if not isinstance(body, dict) or not body.get("doors"):
            raise ApiError(400, MISSING_PROPERTY, "doors is required")
        with self.lock:
            for rid in body["doors"]:
                self.door_by_id(str(rid))
            expire = body.get("expireTime")
            if expire is not None:
                try:
                    dt.datetime.strptime(expire, "%Y%m%dT%H%M")
                except (TypeError, ValueError):
                    raise ApiError(400, BAD_FORMAT_DATETIME, "Bad expireTime: %s" % expire)
            card_type = body.get("cardType", "guest")
            if card_type not in ("guest", "staff"):
                raise ApiError(400, BAD_REQUEST_BODY, "cardType must be guest or staff")
            cid = str(self.next_card)
            self.next_card += 1
            card = {"id": cid, "cardNameID": int(cid), "cardName": body.get("cardName", "card %s" % cid),
                    "cardHolder": body.get("cardHolder", ""), "cardType": card_type,
                    "doors": [str(d) for d in body["doors"]], "expireTime": expire}
            self.cards[cid] = card
            return card

    def card(self, cid):
        card = self.cards.get(cid)
        if card is None:
            raise ApiError(404, INVALID_ID, "Card %s not found" % cid)
        return card

    def delete_card(self, cid):
        with self.lock:
            self.card(cid)
            del self.cards[cid]
            return {}

    # ---- events and callbacks ------------------------------------------------------------------

    def create_callback(self, sid, body):
        try:
            codes = body["resources"]["events"]["eventCode"]
            codes = [int(c) for c in codes]
        except (KeyError, TypeError, ValueError):
            raise ApiError(400, BAD_REQUEST_BODY, "resources.events.eventCode is required")
        with self.lock:
            cid = str(self.next_callback)
            self.next_callback += 1
            self.callbacks[cid] = {"session": sid, "codes": set(codes), "queue": []}
            return {"id": cid}

    def poll_callback(self, cid):
        with self.lock:
            if cid not in self.callbacks:
                raise ApiError(404, INVALID_ID, "Callback %s not found" % cid)
            self.lock.wait_for(lambda: cid not in self.callbacks or self.callbacks[cid]["queue"], self.poll_timeout)
            callback = self.callbacks.get(cid)
            if callback is None or not callback["queue"]:
                return {"resources": {}}
            events, callback["queue"] = callback["queue"], []
            return {"resources": {"events": events}}

    def delete_callback(self, cid):
        with self.lock:
            if cid not in self.callbacks:
                raise ApiError(404, INVALID_ID, "Callback %s not found" % cid)
            del self.callbacks[cid]
            self.lock.notify_all()
            return {}

    def raise_event(self, door, code, card_name_id=0):
        with self.lock:
            self.registration += 1
            event = {"doorID": door["doorID"], "eventTime": event_time(utcnow()),
                     "registrationNumber": self.registration, "uniqueRegistrationNumber": self.registration,
                     "eventCode": code, "cardNameID": card_name_id, "repeatFlags": 0}
            delivered = 0
            for callback in self.callbacks.values():
                if code in callback["codes"]:
                    callback["queue"].append(event)
                    delivered += 1
            self.lock.notify_all()
            return event, delivered

    def card_at_door(self, door_id, body):
        try:
            card_name_id = int(body["cardNameID"])
        except (KeyError, TypeError, ValueError):
            raise ApiError(400, MISSING_PROPERTY, "cardNameID is required")
        with self.lock:
            door = self.door_by_door_id(door_id)
            card = self.cards.get(str(card_name_id))
            if card is None or door["id"] not in card["doors"]:
                code = NO_ACCESS_TO_ROOM
            elif card["expireTime"] and dt.datetime.strptime(card["expireTime"], "%Y%m%dT%H%M") < utcnow():
                code = CARD_EXPIRED
            else:
                code = STAFF_CARD_ACCEPTED if card["cardType"] == "staff" else GUEST_CARD_ACCEPTED
            event, delivered = self.raise_event(door, code, card_name_id)
            accepted = code in (STAFF_CARD_ACCEPTED, GUEST_CARD_ACCEPTED)
            if accepted:
                self.raise_event(door, DOOR_OPENED, card_name_id)
            return {"eventCode": code, "accepted": accepted, "delivered": delivered}

    def lock_event(self, door_id, body):
        try:
            code = int(body["eventCode"])
        except (KeyError, TypeError, ValueError):
            raise ApiError(400, MISSING_PROPERTY, "eventCode is required")
        with self.lock:
            event, delivered = self.raise_event(self.door_by_door_id(door_id), code)
            return {"eventCode": code, "delivered": delivered}

    # ---- alarms --------------------------------------------------------------------------------

    def set_online(self, door_id, body):
        if not isinstance(body, dict) or "online" not in body:
            raise ApiError(400, MISSING_PROPERTY, "online is required")
        online = bool(body["online"])
        with self.lock:
            door = self.door_by_door_id(door_id)
            node = next(n for n in self.nodes if n["id"] == door["_node"])
            now = utcnow()
            if door["online"] and not online:
                aid = str(self.next_alarm)
                self.next_alarm += 8
                self.alarms[aid] = {"id": aid, "alarmType": str(ALARM_NODE_STOPPED_PINGING),
                                    "alarmText": node["ieeeAddress"], "alarmTime": alarm_time(now),
                                    "updateTime": alarm_time(now), "card": None, "cardHolder": None,
                                    "door": door["id"], "completed": False, "completionTime": None,
                                    "completionUser": None}
            elif not door["online"] and online:
                for alarm in self.alarms.values():
                    if alarm["door"] == door["id"] and not alarm["completed"]:
                        alarm["completed"] = True
                        alarm["completionTime"] = alarm_time(now)
                        alarm["completionUser"] = "system"
                        alarm["updateTime"] = alarm_time(now)
            door["online"] = online
            return self.public(door)

    def list_alarms(self, query):
        types = None
        since = None
        if "alarmType" in query:
            types = set(query["alarmType"][0].split(","))
        if "updatedSince" in query:
            try:
                since = dt.datetime.strptime(query["updatedSince"][0], "%Y%m%dT%H%M%SZ")
            except ValueError:
                raise ApiError(400, BAD_FORMAT_DATETIME, "Bad updatedSince: %s" % query["updatedSince"][0])
        with self.lock:
            result = []
            for alarm in self.alarms.values():
                if types is not None and alarm["alarmType"] not in types:
                    continue
                if since is not None and dt.datetime.strptime(alarm["updateTime"], "%Y%m%dT%H%M%SZ") < since:
                    continue
                result.append({"id": alarm["id"], "alarmType": alarm["alarmType"], "updateTime": alarm["updateTime"]})
            return result

    def alarm(self, aid):
        alarm = self.alarms.get(aid)
        if alarm is None:
            raise ApiError(404, INVALID_ID, "Alarm %s not found" % aid)
        return alarm

    def state(self):
        with self.lock:
            return {"sessions": list(self.sessions), "callbacks": {c: {"codes": sorted(cb["codes"]), "queued": len(cb["queue"])}
                                                                  for c, cb in self.callbacks.items()},
                    "doors": [self.public(d) for d in self.doors.values()], "cards": list(self.cards.values()),
                    "alarms": list(self.alarms.values())}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "VingCardStandIn/1.0"

    def log_message(self, fmt, *args):
        sys.stderr.write("vingcard: %s\n" % (fmt % args))

    def send_json(self, status, obj):
        data = json.dumps(obj).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def read_body(self):
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length > 0 else b""

    def do_GET(self):
        self.dispatch("GET")

    def do_POST(self):
        self.dispatch("POST")

    def do_DELETE(self):
        self.dispatch("DELETE")

    def do_PUT(self):
        self.dispatch("PUT")

    def dispatch(self, method):
        raw = self.read_body()
        try:
            status, result = self.route(method, raw)
            self.send_json(status, result)
        except ApiError as e:
            self.send_json(e.status, {"code": e.code, "message": e.message})
        except Exception as e:  # the server's own fault
            self.send_json(500, {"code": 500, "message": "Internal server error: %s" % e})

    @staticmethod
    def parse(raw):
        if not raw:
            return None
        try:
            return json.loads(raw.decode("utf-8"))
        except (ValueError, UnicodeDecodeError):
            raise ApiError(400, BAD_REQUEST_BODY, "The body is not JSON")

    def route(self, method, raw):
        ls = self.server.lockserver
        url = urllib.parse.urlsplit(self.path)
        parts = [urllib.parse.unquote(p) for p in url.path.strip("/").split("/") if p]
        query = urllib.parse.parse_qs(url.query)

        if not parts:
            return 200, {"name": "VingCard lock server stand-in", "time": alarm_time(utcnow())}

        if parts[0] == "standin":
            body = self.parse(raw) or {}
            if parts == ["standin", "state"] and method == "GET":
                return 200, ls.state()
            if parts == ["standin", "cards"] and method == "POST":
                return 200, ls.encode_card(body)
            if len(parts) == 4 and parts[1] == "doors" and method == "POST":
                try:
                    door_id = int(parts[2])
                except ValueError:
                    raise ApiError(400, INVALID_ID, "Bad door id %s" % parts[2])
                action = {"card": ls.card_at_door, "online": ls.set_online, "event": ls.lock_event}.get(parts[3])
                if action:
                    return 200, action(door_id, body)
            raise ApiError(404, INVALID_ID, "No such stand-in resource")

        if parts[:2] != ["api", "v1"] or len(parts) < 3:
            raise ApiError(404, INVALID_ID, "No such resource")
        resource, rid = parts[2], (parts[3] if len(parts) > 3 else None)

        if resource == "sessions" and method == "POST" and rid is None:
            return 200, ls.create_session(self.parse(raw))

        sid = ls.check_signature(method, self.path, self.headers, raw)
        body = self.parse(raw)

        if resource == "sessions" and method == "DELETE" and rid:
            return 200, ls.delete_session(rid, sid)
        if resource == "doors" and method == "GET":
            with ls.lock:
                if rid is None:
                    return 200, [{"id": d["id"]} for d in ls.doors.values()]
                return 200, ls.public(ls.door_by_id(rid))
        if resource == "nodes" and method == "GET" and rid is None:
            with ls.lock:
                return 200, [dict(n) for n in ls.nodes]
        if resource == "alarms" and method == "GET":
            if rid is None:
                return 200, ls.list_alarms(query)
            with ls.lock:
                return 200, dict(ls.alarm(rid))
        if resource == "callback":
            if method == "POST" and rid is None:
                return 200, ls.create_callback(sid, body)
            if method == "GET" and rid:
                return 200, ls.poll_callback(rid)
            if method == "DELETE" and rid:
                return 200, ls.delete_callback(rid)
        if resource == "cards":
            if method == "POST" and rid is None:
                return 200, ls.encode_card(body)
            if method == "GET":
                with ls.lock:
                    return 200, (list(ls.cards.values()) if rid is None else ls.card(rid))
            if method == "DELETE" and rid:
                return 200, ls.delete_card(rid)
        raise ApiError(404, INVALID_ID, "No such resource: %s %s" % (method, url.path))


def main():
    parser = argparse.ArgumentParser(description="VingCard lock server stand-in")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--user", action="append", default=[], help="name:password, repeatable")
    parser.add_argument("--door", action="append", type=int, default=[], help="door number (doorID), repeatable")
    parser.add_argument("--poll-timeout", type=float, default=30.0, help="seconds a callback poll waits for events")
    args = parser.parse_args()
    users = [u.split(":", 1) for u in args.user if ":" in u]
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.lockserver = LockServer(users, args.door, args.poll_timeout)
    sys.stderr.write("vingcard: listening on 127.0.0.1:%d\n" % args.port)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
