#!/bin/bash
# Stand-in for the LAN that the serial-console devices sit on: a network namespace of the
# project's own, with lo and a veth pair (both ends inside it), so that multicast DNS never
# leaves this machine. As root: stubs/lan.sh CMD ARGS... runs the command inside it.
set -e
ns=airconsole-lan
if ! ip netns list | grep -qw "$ns"; then
    ip netns add "$ns"
    ip -n "$ns" link add veth0 type veth peer name veth1
    ip -n "$ns" addr add 10.250.0.1/24 dev veth0
    ip -n "$ns" addr add 10.250.0.2/24 dev veth1
    for dev in lo veth0 veth1; do ip -n "$ns" link set "$dev" up; done
fi
exec ip netns exec "$ns" "$@"
