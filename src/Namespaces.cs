// These namespaces are imported by src/ files and hold nothing used; they are declared empty here so the imports resolve.

namespace AssemblyCSharp
{
}

namespace BattleText
{
}

namespace EvlenoPlatform_Script.Extensions
{
}

namespace EvlenoPlatform_Script.Model
{
}

namespace K_MultipleLanguage
{
}

namespace Library
{
}

namespace Library.ArrayExtensions
{
}

namespace Library.DataTable
{
}

namespace Library.K_Collection
{
}

namespace Library.K_Framework
{
}

namespace Library.K_Utility
{
}

namespace PELNEREN
{
}
