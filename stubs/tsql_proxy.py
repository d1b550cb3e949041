#!/usr/bin/env python3
"""Stand-in for SQL Server: a proxy on 127.0.0.1 between the ODBC driver and PostgreSQL.

It passes the PostgreSQL protocol through and, in each simple ('Q') and extended ('P') query,
rewrites the two T-SQL CONVERT forms that the program sends and PostgreSQL's parser rejects:
    CONVERT(VARCHAR(n), x, 120)          ->  to_char(x, 'YYYY-MM-DD HH24:MI:SS')
    CONVERT(DATETIME, 'text', 120|126)   ->  CAST('text' AS DATETIME)
Usage: tsql_proxy.py LISTEN_PORT POSTGRESQL_PORT
"""
import re
import socket
import struct
import sys
import threading

CONVERT = re.compile(r"\bCONVERT\s*\(", re.IGNORECASE)


def rewrite(sql):
    done = ""
    match = CONVERT.search(sql)
    while match:
        # Split the arguments at the commas outside parentheses and quotes.
        args, start, depth, quoted = [], match.end(), 0, False
        for end in range(match.end(), len(sql)):
            char = sql[end]
            if char == "'":
                quoted = not quoted
            elif quoted:
                continue
            elif char == "(":
                depth += 1
            elif char == ")" and depth:
                depth -= 1
            elif char in ",)" and not depth:
                args.append(sql[start:end].strip())
                start = end + 1
                if char == ")":
                    break
        if args[0].upper().startswith("VARCHAR"):
            converted = "to_char(%s, 'YYYY-MM-DD HH24:MI:SS')" % args[1]
        else:
            converted = "CAST(%s AS %s)" % (args[1], args[0])
        done, sql = done + sql[:match.start()] + converted, sql[end + 1:]
        match = CONVERT.search(sql)
    return done + sql


def read(sock, size):
    data = b""
    while len(data) < size:
        chunk = sock.recv(size - len(data))
        if not chunk:
            raise EOFError
        data += chunk
    return data


def client_to_server(client, server):
    # Untyped packets first: SSL and GSS requests, then the startup message.
    while True:
        head = read(client, 8)
        length, code = struct.unpack("!II", head)
        server.sendall(head + read(client, length - 8))
        if code not in (80877103, 80877104):
            break
    while True:
        kind, length = struct.unpack("!cI", read(client, 5))
        body = read(client, length - 4)
        if kind == b"Q":
            body = rewrite(body[:-1].decode()).encode() + b"\0"
        elif kind == b"P":
            name, query, rest = body.split(b"\0", 2)
            body = name + b"\0" + rewrite(query.decode()).encode() + b"\0" + rest
        server.sendall(kind + struct.pack("!I", len(body) + 4) + body)


def server_to_client(server, client):
    while True:
        data = server.recv(65536)
        if not data:
            break
        client.sendall(data)


def pipe(copy, source, target):
    try:
        copy(source, target)
    except (EOFError, OSError):
        pass
    for sock in (source, target):
        try:
            sock.shutdown(socket.SHUT_RDWR)
        except OSError:
            pass


def main():
    listen_port, postgresql_port = int(sys.argv[1]), int(sys.argv[2])
    listener = socket.create_server(("127.0.0.1", listen_port))
    while True:
        client, _ = listener.accept()
        server = socket.create_connection(("127.0.0.1", postgresql_port))
        threading.Thread(target=pipe, args=(client_to_server, client, server), daemon=True).start()
        threading.Thread(target=pipe, args=(server_to_client, server, client), daemon=True).start()


if __name__ == "__main__":
    main()
