#!/usr/bin/env bash
# STAND-IN: NAV's own server certificate can't be had here. Makes a self-signed certificate for 127.0.0.1, gives it
# to Mono's HttpListener for the NAV stand-in's HTTPS port 8092 and adds it to the user's Mono trust store,
# so that the internal service calls the stand-in over HTTPS as it calls NAV. Does nothing once it is there.
set -euo pipefail
port=8092
dir="${XDG_CONFIG_HOME:-$HOME/.config}/.mono/httplistener"
[ -f "$dir/$port.cer" ] && exit 0

tmp="$(mktemp -d)"
trap 'rm -rf "$tmp"' EXIT
mkdir -p "$dir"
# Mono's TLS fails with a key whose private exponent or CRT values are shorter than full length: make another then
until openssl genrsa -out "$tmp/nav.key" 2048 2>/dev/null &&
    openssl rsa -in "$tmp/nav.key" -traditional -outform DER 2>/dev/null | openssl asn1parse -inform DER |
    awk '/INTEGER/ { sub(/.*l= */, ""); n++; if ((n == 4 && $1 < 256) || (n > 4 && $1 < 128)) short = 1 } END { exit short }'
do :; done
openssl req -x509 -new -key "$tmp/nav.key" -days 3650 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -out "$tmp/nav.crt"
openssl rsa -in "$tmp/nav.key" -outform PVK -pvk-none -out "$dir/$port.pvk" 2>/dev/null
cert-sync --quiet --user "$tmp/nav.crt"
openssl x509 -in "$tmp/nav.crt" -outform DER -out "$dir/$port.cer"
