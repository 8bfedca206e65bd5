using System.Collections.Generic;

namespace EvlaLio.FactorySystem
{
    /// <summary>
    /// A node of the factory: its input slots, its output slot, its own store, and whether it can
    /// work now.
    /// </summary>
    public interface IFactoryNode
    {
        List<FactoryNodeInterface> inputs { get; }
        FactoryNodeInterface output { get; }
        FactoryNodeInterface store { get; }
        bool canWork { get; }
    }
}
