#!/usr/bin/env bash
# Starts the story server stand-in (stubs/StoryServer) on 127.0.0.1, then the player with the story
# service hosts mapped to it through UNITY_WEB_HOSTS; the arguments go to the player.
set -uo pipefail
cd "$(dirname "$0")/.."
port="${STORY_SERVER_PORT:-5080}"
dotnet build -nologo -v q stubs/StoryServer/StoryServer.csproj >&2 || exit 1
dotnet build -nologo -v q player/Player.csproj >&2 || exit 1
dotnet stubs/StoryServer/bin/Debug/net10.0/StoryServer.dll --port "$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.1
done
export UNITY_WEB_HOSTS="api.storyservice.example=127.0.0.1:$port,assets.example:8081=127.0.0.1:$port"
dotnet player/bin/Debug/net10.0/Player.dll "$@"
