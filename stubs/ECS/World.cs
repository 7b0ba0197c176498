// Stand-in for the maker's ECS library: a world of entities and the systems that see the entities holding their component types.
using System;
using System.Collections.Generic;

namespace ECS
{
    public abstract class Component<T> where T : Component<T>
    {
    }

    public class Entity
    {
        private readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
        internal World world;

        public T GetComponent<T>() where T : class
        {
            return components.TryGetValue(typeof(T), out var c) ? (T)c : null;
        }

        internal bool Has(Type type) { return components.ContainsKey(type); }

        public Entity AddComponent<T>(T component) where T : Component<T>
        {
            components[typeof(T)] = component;
            if (world != null) world.Refresh(this);
            return this;
        }

        public void RemoveComponent<T>() where T : Component<T>
        {
            components.Remove(typeof(T));
            if (world != null) world.Refresh(this);
        }
    }

    public abstract class System
    {
        public class ComponentList
        {
            internal readonly List<Type> types = new List<Type>();

            public ComponentList Add<T>()
            {
                types.Add(typeof(T));
                return this;
            }
        }

        private readonly ComponentList componentTypes = new ComponentList();

        protected List<Entity> Entities { get; } = new List<Entity>();

        protected System() { SetComponentTypes(componentTypes); }

        protected abstract void SetComponentTypes(ComponentList components);

        public virtual void Initialize(World world) { }

        protected virtual void EntityAdded(Entity e) { }

        protected virtual void EntityRemoved(Entity e) { }

        public virtual void Update(float dt) { }

        public virtual void Destroy() { }

        internal void Refresh(Entity e, bool removed)
        {
            bool matches = !removed && componentTypes.types.TrueForAll(e.Has);
            bool holds = Entities.Contains(e);
            if (matches && !holds)
            {
                Entities.Add(e);
                EntityAdded(e);
            }
            else if (!matches && holds)
            {
                Entities.Remove(e);
                EntityRemoved(e);
            }
        }
    }

    public class World
    {
        private readonly List<System> systems = new List<System>();

        public List<Entity> Entities { get; } = new List<Entity>();

        /// Systems are initialized in the order they are added.
        public T AddSystem<T>(T system) where T : System
        {
            systems.Add(system);
            system.Initialize(this);
            foreach (var e in Entities) system.Refresh(e, false);
            return system;
        }

        public T GetSystem<T>() where T : System
        {
            return (T)systems.Find(s => s is T);
        }

        public Entity AddEntity(Entity e)
        {
            e.world = this;
            Entities.Add(e);
            Refresh(e);
            return e;
        }

        public void RemoveEntity(Entity e)
        {
            Entities.Remove(e);
            foreach (var s in systems) s.Refresh(e, true);
            e.world = null;
        }

        internal void Refresh(Entity e)
        {
            foreach (var s in systems) s.Refresh(e, false);
        }

        public void Update(float dt)
        {
            foreach (var s in systems) s.Update(dt);
        }

        public void Destroy()
        {
            foreach (var s in systems) s.Destroy();
        }
    }
}

namespace ECS
{
    /// A kind of entity, such as a piece's colour.
    public struct EntityType
    {
        public int Id;

        public bool IsValid { get { return Id > 0; } }
    }
}
