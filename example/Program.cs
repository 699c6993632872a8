using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// O hospedeiro do jogo no console: carrega a cena, roda uns 30 quadros por segundo em tempo real
// e executa, entre os quadros, as ações que o jogador digita.
BlockingCollection<string> acoes = new BlockingCollection<string>();
new Thread(() =>
{
    string linha;
    while ((linha = Console.ReadLine()) != null)
        acoes.Add(linha);
    acoes.CompleteAdding();
}) { IsBackground = true }.Start();

Engine.LoadScene(Cena.Monta());
Stopwatch relogio = Stopwatch.StartNew();
double anterior = 0, esperaAte = 0;
while (true)
{
    Thread.Sleep(33);
    double agora = relogio.Elapsed.TotalSeconds;
    Engine.Frame((float)(agora - anterior));
    anterior = agora;
    if (agora < esperaAte)
        continue;
    if (acoes.TryTake(out string acao))
    {
        Console.WriteLine("> " + acao);
        esperaAte = agora + Comandos.Executa(acao);
    }
    else if (acoes.IsCompleted)
        break;
}
