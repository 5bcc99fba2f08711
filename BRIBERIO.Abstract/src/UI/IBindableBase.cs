using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace BRIBERIO.Abstract.UI
{
}
