// Substituto do motor Unity: objetos, componentes, hierarquia, corrotinas e o laço de quadros da cena.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private static bool Nulo(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (Nulo(a) || Nulo(b))
                return Nulo(a) && Nulo(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Nulo(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clona(original);
        }

        /// <summary>
        /// Destruction happens at once in this stub, detaching the object and removing components
        /// immediately, whereas Unity delays it until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                Engine.Destroi(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool ativo = true;
        internal bool naCena;
        private readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            _transform = AddComponent<RectTransform>();
        }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return ativo; }
        }

        public bool activeInHierarchy
        {
            get { return ativo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            ativo = value;
            if (value && naCena)
                Engine.Desperta(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (naCena)
                Engine.Desperta(this);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T c = GetComponent<T>();
            if (c != null)
                return c;
            foreach (Transform filho in transform.filhos)
            {
                c = filho.gameObject.GetComponentInChildren<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so switching it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property. The engine never calls those methods anyway.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool acordado;
        [NonSerialized] internal bool iniciado;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { rotina = routine, dono = this };
            if (Engine.Avanca(c))
                Engine.corrotinas.Add(c);
            return c;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> filhos = new List<Transform>();
        [NonSerialized] private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// World position here is only the sum of local positions up the chain. Unity also applies
        /// each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// The local position is left as it is, so the world position moves with the new parent.
        /// Unity's one-argument SetParent instead keeps the world position.
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (_parent != null)
                _parent.filhos.Remove(this);
            _parent = parent;
            if (parent != null)
                parent.filhos.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        /// <summary>
        /// This always stores the size as sizeDelta. In Unity, that equals the size only when the
        /// anchors on that axis coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator rotina;
        internal MonoBehaviour dono;
        internal float segundos;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float segundos;

        public WaitForSeconds(float seconds)
        {
            segundos = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>O lado do hospedeiro: carrega a cena e roda os quadros, como o editor ou o player fariam.</summary>
    public static class Engine
    {
        private static readonly List<GameObject> _cena = new List<GameObject>();
        internal static readonly List<Coroutine> corrotinas = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _mensagens = new Dictionary<(Type, string), MethodInfo>();
        internal static int pendentes;

        /// <summary>Os objetos vivos da cena carregada, na ordem da hierarquia.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return _cena.ToArray(); }
        }

        /// <summary>Quantos pedidos WWW ainda esperam resposta.</summary>
        public static int PendingRequests
        {
            get { return pendentes; }
        }

        /// <summary>Descarrega a cena anterior, registra a nova e chama Awake nos objetos ativos.</summary>
        public static void LoadScene(params GameObject[] roots)
        {
            foreach (GameObject go in _cena.ToArray())
                Destroi(go);
            corrotinas.Clear();
            foreach (GameObject raiz in roots)
                Registra(raiz);
            foreach (GameObject go in _cena.ToArray())
                Desperta(go);
        }

        /// <summary>Um quadro: Start, Update, corrotinas, LateUpdate e OnGUI.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] scripts = _cena.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour m in scripts)
            {
                if (!m.iniciado && Ativo(m))
                {
                    m.iniciado = true;
                    Chama(m, "Start");
                }
                if (Ativo(m))
                    Chama(m, "Update");
            }
            foreach (Coroutine c in corrotinas.ToArray())
            {
                if (!c.dono || !c.dono.gameObject.activeInHierarchy)
                    corrotinas.Remove(c);
                else if (Pronta(c) && !Avanca(c))
                    corrotinas.Remove(c);
            }
            foreach (MonoBehaviour m in scripts)
                if (Ativo(m))
                    Chama(m, "LateUpdate");
            // OnGUI runs once per frame here, while Unity may call it several times per frame,
            // once per GUI event.
            foreach (MonoBehaviour m in scripts)
                if (Ativo(m))
                    Chama(m, "OnGUI");
        }

        private static bool Ativo(MonoBehaviour m)
        {
            return m && m.enabled && m.gameObject.activeInHierarchy;
        }

        private static bool Pronta(Coroutine c)
        {
            object espera = c.rotina.Current;
            if (espera is WWW www)
                return www.isDone;
            if (espera is WaitForSeconds)
            {
                c.segundos -= Time.deltaTime;
                return c.segundos <= 0;
            }
            return true;
        }

        internal static bool Avanca(Coroutine c)
        {
            try
            {
                if (!c.rotina.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            if (c.rotina.Current is WaitForSeconds w)
                c.segundos = w.segundos;
            return true;
        }

        private static void Chama(MonoBehaviour m, string mensagem)
        {
            (Type, string) chave = (m.GetType(), mensagem);
            if (!_mensagens.TryGetValue(chave, out MethodInfo metodo))
            {
                metodo = m.GetType().GetMethod(mensagem, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _mensagens[chave] = metodo;
            }
            try
            {
                metodo?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        private static void Registra(GameObject go)
        {
            go.naCena = true;
            _cena.Add(go);
            foreach (Transform filho in go.transform.filhos)
                Registra(filho.gameObject);
        }

        internal static void Desperta(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!m.acordado)
                {
                    m.acordado = true;
                    Chama(m, "Awake");
                }
            }
            foreach (Transform filho in go.transform.filhos.ToArray())
                Desperta(filho.gameObject);
        }

        internal static void Destroi(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform filho in go.transform.filhos.ToArray())
                Destroi(filho.gameObject);
            _cena.Remove(go);
        }

        internal static T Clona<T>(T original) where T : Object
        {
            GameObject raiz = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> mapa = new Dictionary<Object, Object>();
            GameObject copia = CopiaArvore(raiz, mapa);
            copia.name = raiz.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> par in mapa)
                if (par.Key is Component)
                    CopiaCampos(par.Key, par.Value, mapa);
            // A clone of an object outside the scene is neither registered nor woken here. Unity
            // always places a clone in the active scene and runs its Awake.
            if (raiz.naCena)
            {
                Registra(copia);
                Desperta(copia);
            }
            return (T)mapa[original];
        }

        private static GameObject CopiaArvore(GameObject go, Dictionary<Object, Object> mapa)
        {
            GameObject novo = new GameObject(go.name) { tag = go.tag, ativo = go.ativo };
            mapa[go] = novo;
            mapa[go.transform] = novo.transform;
            foreach (Component c in go.components.Where(c => !(c is Transform)))
            {
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = novo;
                novo.components.Add(nc);
                mapa[c] = nc;
            }
            foreach (Transform filho in go.transform.filhos)
                CopiaArvore(filho.gameObject, mapa).transform.SetParent(novo.transform);
            return novo;
        }

        private static void CopiaCampos(Object de, Object para, Dictionary<Object, Object> mapa)
        {
            for (Type t = de.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every remaining field is copied, private ones included. Unity's Instantiate
                    // copies only serialized fields.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                        continue;
                    object valor = f.GetValue(de);
                    if (valor is Object o && mapa.TryGetValue(o, out Object clone))
                        valor = clone;
                    else if (valor is UnityEventBase evento)
                        valor = evento.Copia();
                    else if (valor is Object[] lista)
                    {
                        Object[] nova = (Object[])lista.Clone();
                        for (int i = 0; i < nova.Length; i++)
                            if (nova[i] != null && mapa.TryGetValue(nova[i], out Object item))
                                nova[i] = item;
                        valor = nova;
                    }
                    f.SetValue(para, valor);
                }
            }
        }
    }
}
