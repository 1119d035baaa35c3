#!/usr/bin/env bash
# Starts the local SMTP catcher (Debian's python3-aiosmtpd) on 127.0.0.1:$SMTP_PORT when it is not
# running. Every message it receives is kept as one file in the maildir .run/mail/new/.
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
mkdir -p .run/mail/tmp .run/mail/new .run/mail/cur
if (exec 3<>"/dev/tcp/127.0.0.1/$SMTP_PORT") 2>/dev/null; then
    exit 0
fi
setsid /usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$PWD/.run/mail" \
    >.run/smtp.log 2>&1 </dev/null &
echo $! >.run/smtp.pid
for _ in $(seq 50); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$SMTP_PORT") 2>/dev/null; then
        exit 0
    fi
    sleep 0.2
done
echo "SMTP catcher did not start, see .run/smtp.log" >&2
exit 1
