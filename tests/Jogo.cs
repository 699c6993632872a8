/*
 * A test harness that runs the game in the test process against the web service on a free loopback
 * port, with a new temporary folder for each instance. The constructor sets process-wide
 * environment variables and redirects Console.Out into a StringWriter, which Log reads back. Test
 * parallelism is turned off for the assembly because that state and the engine are shared across
 * the whole process. Game time moves only through Quadro, which waits for pending requests and
 * then runs one frame of 0.05 s. Roda runs a fixed span of frames, and Ate runs frames until a
 * condition holds. Dispose undoes the setup in reverse.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using WebService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// O jogo como o exemplo o monta, contra o servidor substituto numa porta livre de loopback, com pastas
/// novas a cada teste. Os quadros andam 0,05 s de jogo cada, esperando os pedidos HTTP em curso.
/// </summary>
public sealed class Jogo : IDisposable
{
    /// <summary>
    /// A new folder for each instance, holding both the game and the server data; Dispose deletes
    /// it recursively.
    /// </summary>
    public readonly string Pasta = Directory.CreateTempSubdirectory("totalquiz").FullName;
    private readonly string _url;
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();
    private WebApplication _servidor;

    public Jogo(bool comServidor = true)
    {
        // Port 0 lets the system choose a free port. The listener is stopped right away so that
        // LigaServidor can bind to the port later, even well after construction when comServidor
        // is false.
        TcpListener porta = new TcpListener(IPAddress.Loopback, 0);
        porta.Start();
        _url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port;
        porta.Stop();
        Environment.SetEnvironmentVariable("UNITY_WWW_HOST", _url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Pasta, "jogo"));
        // The server's ArquivoBanco reads this variable on every call, so Banco below names the
        // same banco.xml the server writes.
        Environment.SetEnvironmentVariable("WEBSERVICE_DATA_PATH", Path.Combine(Pasta, "servidor"));
        Environment.SetEnvironmentVariable("UNITY_LOCATION", "-23.5,-46.6");
        // Console output from here on goes into _log, and Dispose puts the original writer back.
        Console.SetOut(_log);
        if (comServidor)
            LigaServidor();
    }

    public string Log
    {
        get { return _log.ToString(); }
    }

    public string Banco
    {
        get { return Path.Combine(Pasta, "servidor", "banco.xml"); }
    }

    public GameController Gc
    {
        get { return GameController.GetInstance(); }
    }

    public void LigaServidor()
    {
        // Points the server at the chosen port and raises its default log level to Warning.
        _servidor = Servidor.Cria(new[] { "--urls", _url, "--Logging:LogLevel:Default=Warning" });
        // Blocks until the server is listening, so the next frame can already reach it.
        _servidor.StartAsync().Wait();
    }

    public void DesligaServidor()
    {
        // Cleared so that Dispose does not try to stop the server a second time.
        _servidor.StopAsync().Wait();
        _servidor = null;
    }

    /// <summary>Carrega a cena de novo, como um novo início do jogo.</summary>
    public void Inicia()
    {
        Engine.LoadScene(Cena.Monta());
    }

    public T Tela<T>()
    {
        return Gc.GetComponentInChildren<T>();
    }

    public bool Ativo(string nome)
    {
        return Engine.Objects.Any(o => o.name == nome && o.activeInHierarchy);
    }

    public void Roda(float segundos)
    {
        // The 0.001 tolerance keeps float sums from adding a frame. For example, Roda(0.1f) runs
        // at t = 0 and t = 0.05 and stops at t ≈ 0.1, which is two frames; Roda(1) runs 20 frames.
        for (float t = 0; t < segundos - 0.001f; t += 0.05f)
            Quadro();
    }

    public void Ate(Func<bool> condicao, float segundos = 60)
    {
        // The condition is checked before each frame, so nothing runs if it already holds. With
        // the default 60 s the test fails after 1200 frames and prints the whole log.
        for (float t = 0; !condicao(); t += 0.05f)
        {
            Assert.True(t < segundos, "O jogo não chegou lá. Log:\n" + Log);
            Quadro();
        }
    }

    private static void Quadro()
    {
        Stopwatch espera = Stopwatch.StartNew();
        // Waits up to 10 s of real time for HTTP requests in flight, so the frame sees their
        // answers; after that the frame runs anyway.
        while (Engine.PendingRequests > 0 && espera.ElapsedMilliseconds < 10000)
            Thread.Sleep(1);
        Engine.Frame(0.05f);
    }

    public void Clica(string nome)
    {
        // Comandos.Clica reports false when no button has that name, which fails the test with
        // that name.
        Assert.True(Comandos.Clica(nome), "Sem o botão " + nome);
    }

    public void Digita(string campo, string texto)
    {
        Assert.True(Comandos.Digita(campo, texto), "Sem o campo " + campo);
    }

    /// <summary>Abre o cadastro e preenche os campos de texto.</summary>
    public void PreencheCadastro(string email, string senha)
    {
        Clica("BtCadastro");
        Digita("ifEmail", email);
        Digita("ifSenha", senha);
        Digita("ifConfSenha", senha);
        Digita("ifNome", "Ana");
        Digita("ifSobrenome", "Souza");
    }

    public void Cadastra(string email, string senha)
    {
        // Waits for Login to show again, which is where a successful registration returns.
        PreencheCadastro(email, senha);
        Clica("BtCadastrar");
        Ate(() => Ativo("Login"));
    }

    public void Entra(string email, string senha)
    {
        Digita("ifLogin", email);
        Digita("ifSenha", senha);
        Clica("BtLogin");
        Ate(() => Ativo("MainMenu"));
    }

    /// <summary>Primeiro início, até a tela de login.</summary>
    public void AbreLogin()
    {
        Inicia();
        Ate(() => Ativo("Login"));
    }

    /// <summary>Primeiro início, cadastro e login, até o menu principal.</summary>
    public void NovoJogador()
    {
        AbreLogin();
        Cadastra("ana@exemplo.com", "segredo1");
        Entra("ana@exemplo.com", "segredo1");
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        if (_servidor != null)
            DesligaServidor();
        Directory.Delete(Pasta, true);
    }
}
