#!/usr/bin/env bash
# Inicia o web service substituto em 127.0.0.1:5080 e o jogo no console; para o servidor quando o jogo termina.
# Com --sem-servidor, só o jogo, apontado para o mesmo endereço vazio: joga offline.
set -e
cd "$(dirname "$0")/.."
dados="${TOTALQUIZ_DADOS:-$HOME/.totalquiz}"
mkdir -p "$dados"
dotnet build example/Exemplo.csproj -v q -nologo > /dev/null
if [ "$1" != "--sem-servidor" ]; then
    dotnet build stubs/WebService/WebService.csproj -v q -nologo > /dev/null
    WEBSERVICE_DATA_PATH="$dados/servidor" dotnet stubs/WebService/bin/Debug/net10.0/WebService.dll \
        --urls http://127.0.0.1:5080 > "$dados/servidor.log" 2>&1 &
    servidor=$!
    trap 'kill $servidor' EXIT
    for _ in $(seq 100); do (echo > /dev/tcp/127.0.0.1/5080) 2> /dev/null && break; sleep 0.1; done
fi
UNITY_WWW_HOST=http://127.0.0.1:5080 UNITY_PERSISTENT_DATA_PATH="$dados/jogo" \
    dotnet example/bin/Debug/net10.0/Exemplo.dll
