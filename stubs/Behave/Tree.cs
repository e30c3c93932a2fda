// Stand-in for the Behave behaviour-tree runtime (Behave.Runtime.Tree): the base of the generated trees.
using System;
using System.Reflection;

namespace Behave.Runtime
{
    public abstract class Tree
    {
        IAgent mAgent;
        string[] mActionNames;

        protected void Init(IAgent agent) { mAgent = agent; }

        // Ticks or resets the whole tree for the agent given to Init.
        public BehaveResult Tick() { return Tick(mAgent, this, null); }
        public void Reset() { Reset(mAgent, this, null); }

        // The library's action names in value order; the first action has id 1.
        public string[] LibraryActionNames
        {
            get
            {
                if (mActionNames == null) mActionNames = Enum.GetNames(LibraryActions);
                return mActionNames;
            }
        }

        // Binds the target's Init<name>, Tick<name> and Reset<name> methods (taking the Tree) to action id.
        protected void ReflectForwards(object target, int id, string name)
        {
            MethodInfo m = FindHook(target, "Init" + name, typeof(BehaveResult));
            if (m != null) SetInitForward(id, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, m));
            m = FindHook(target, "Tick" + name, typeof(BehaveResult));
            if (m != null) SetTickForward(id, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, m));
            m = FindHook(target, "Reset" + name, typeof(void));
            if (m != null) SetResetForward(id, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, m));
        }

        // The most derived instance method of that name, any visibility, with one Tree parameter.
        static MethodInfo FindHook(object target, string name, Type returnType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, new Type[] { typeof(Tree) }, null);
                if (m != null && m.ReturnType == returnType && !m.IsAbstract) return m;
            }
            return null;
        }

        public abstract BehaveResult Tick(IAgent agent, Tree sender, object data);
        public abstract void Reset(IAgent agent, Tree sender, object data);
        public abstract BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter);
        public abstract void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter);
        public abstract bool SetInitForward(int id, TickForward init);
        public abstract bool SetTickForward(int id, TickForward tick);
        public abstract bool SetResetForward(int id, ResetForward reset);
        public abstract void ReflectForwards(object target);
        public abstract void ResetForwards(object target);

        public abstract Type LibraryActions { get; }
        public abstract string Name { get; }
        public abstract float Frequency { get; }
        public abstract bool TickActive { get; }
        public abstract bool TickInit { get; }
        public abstract IAgent ActiveAgent { get; }
        public abstract object ActiveData { get; }
        public abstract int ActiveID { get; }
        public abstract int ActiveComponent { get; }
        public abstract int ActiveContext { get; set; }
        public abstract string ActiveStringParameter { get; }
        public abstract float ActiveFloatParameter { get; }
        public abstract Tree ActiveReferenceTree { get; }
        public abstract int LastTicked { get; }
        public abstract int LastTickedAction { get; set; }
        public abstract int LastTickedDecorator { get; set; }
        public abstract float LastTickTime { get; }
        public abstract int DataSize { get; }
        public abstract bool DebugAvailable { get; }
        public abstract byte[] AssetData { get; }
        public abstract bool Plugged { get; set; }
    }
}
