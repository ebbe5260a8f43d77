#!/bin/bash
# Test IMAP server: Debian's dovecot-imapd on 127.0.0.1, plain login without TLS, one user from a passwd-file,
# Maildir under DIR, its own config in DIR (never /etc/dovecot). A message over 1 MB is refused.
#   dovecot.sh start DIR [PORT] [USER] [PASSWORD]   prints the port once the server answers (PORT 0 or none: a free one)
#   dovecot.sh stop DIR
set -e
cmd=$1; dir=$2
[ -n "$cmd" ] && [ -n "$dir" ] || { echo "usage: $0 start DIR [PORT] [USER] [PASSWORD] | stop DIR" >&2; exit 2; }
mkdir -p "$dir"; dir=$(cd "$dir" && pwd)
conf=$dir/dovecot.conf

if [ "$cmd" = stop ]; then
  [ -f "$dir/run/master.pid" ] || exit 0
  pid=$(cat "$dir/run/master.pid")
  kill "$pid" 2>/dev/null || exit 0
  for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || exit 0; sleep 0.1; done
  exit 1
fi
[ "$cmd" = start ] || { echo "unknown command: $cmd" >&2; exit 2; }

port=${3:-0}; user=${4:-test@localhost}; pass=${5:-secret}
open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
if [ "$port" = 0 ]; then
  port=$((20000 + RANDOM % 20000))
  while open "$port"; do port=$((20000 + RANDOM % 20000)); done
fi

# As root: mail belongs to the 'mail' user, logins run as dovenull/dovecot, so DIR must be reachable by others
# (e.g. made under /tmp with mode 755). Otherwise everything runs as the current user.
if [ "$(id -u)" = 0 ]; then
  muser=mail; luser=dovenull; iuser=dovecot; igroup=dovecot
else
  muser=$(id -un); luser=$muser; iuser=$muser; igroup=$(id -gn)
fi
mkdir -p "$dir/run" "$dir/state" "$dir/mail"
if [ "$(id -u)" = 0 ] && ! runuser -u "$iuser" -- test -x "$dir"; then
  echo "$dir must be reachable by users $iuser and $muser (a parent folder is closed)" >&2; exit 1
fi
chown "$muser:" "$dir/mail"
printf '%s:{PLAIN}%s\n' "$user" "$pass" > "$dir/users"
cat > "$conf" <<EOF
base_dir = $dir/run
state_dir = $dir/state
log_path = $dir/dovecot.log
protocols = imap
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
auth_failure_delay = 0
default_login_user = $luser
default_internal_user = $iuser
default_internal_group = $igroup
first_valid_uid = 1
first_valid_gid = 1
mail_location = maildir:~/Maildir
mail_plugins = quota
plugin {
  quota = maildir:User quota
  quota_max_mail_size = 1M
}
passdb {
  driver = passwd-file
  args = $dir/users
}
userdb {
  driver = static
  args = uid=$(id -u $muser) gid=$(id -g $muser) home=$dir/mail/%u
}
service imap-login {
  chroot =
  inet_listener imap {
    address = 127.0.0.1
    port = $port
  }
  inet_listener imaps {
    port = 0
  }
}
EOF
/usr/sbin/dovecot -c "$conf"
for i in $(seq 100); do
  if open "$port"; then echo "$port"; exit 0; fi
  sleep 0.1
done
echo "dovecot did not start; see $dir/dovecot.log" >&2
exit 1
