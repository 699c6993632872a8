// Substituto do web service do jogo: as classes que vão e voltam em XML, no formato das classes do jogo.
namespace WebService
{
    public class Categoria
    {
        public int CategoriaId;
        public string Nome;
    }

    public class Questao
    {
        public int QuestaoId;
        public int CategoriaId;
        public string Pergunta;
        public List<string> Resposta;
        public List<int> RespostaId;
        public int RespostaCorreta;
    }

    public class Profissao
    {
        public int ProfissaoId;
        public string Nome;
    }

    public class Pais
    {
        public int PaisId;
        public string Nome;
        public string Sigla;
    }

    public class Estado
    {
        public int EstadoId;
        public string Nome;
        public string Sigla;
    }

    public class Cidade
    {
        public int CidadeId;
        public int EstadoId;
        public string Nome;
    }

    /// <summary>O arquivo de dados (Dados.xml): perguntas e listas do cadastro.</summary>
    public class Dados
    {
        public List<Categoria> Categorias;
        public List<Questao> Questoes;
        public List<Profissao> Profissoes;
        public List<Pais> Paises;
        public List<Estado> Estados;
        public List<Cidade> Cidades;
    }

    public class Usuario
    {
        public int UsuarioId;
        public string Identificador;
        public string Email;
        public string Senha;
        public string Nome;
        public string Sobrenome;
        public DateTime? DataNascimento;
        public string Sexo;
        public int? ProfissaoId;
        public int? PaisId;
        public int? EstadoId;
        public int? CidadeId;
        public string FacebookId;
    }

    public class Sessao
    {
        public int UsuarioId;
        public string SessaoId;
        public DateTime Atualizada;
    }

    public class LoginData
    {
        public string email;
        public string senha;
    }

    public class PersistentData
    {
        public int UsuarioId;
        public string Identificador;
        public string SessaoId;
    }

    public class PlacarCategoria
    {
        public int UsuarioId;
        public int CategoriaId;
        public int Placar;
    }

    public class PlacarCategoriaList
    {
        public List<PlacarCategoria> lista;
    }

    public class LogPartida
    {
        public int PlayerId;
        public int PartidaLogId;
        public DateTime DataHoraFim;
        public float Latitude;
        public float Longitude;
        public int CategoriaId;
        public int[] QuestoesId;
        public bool[] RespostasCertas;
        public int[] RespostasId;
        public int TotalPontos;
        public int ComboMax;
        public int TempoTotal;
        public float TempoMedio;
    }

    /// <summary>O que o servidor guarda em WEBSERVICE_DATA_PATH: usuários, sessões, placares e partidas.</summary>
    public class Banco
    {
        public List<Usuario> Usuarios = new List<Usuario>();
        public List<Sessao> Sessoes = new List<Sessao>();
        public List<PlacarCategoria> Placares = new List<PlacarCategoria>();
        public List<LogPartida> Partidas = new List<LogPartida>();
    }
}
