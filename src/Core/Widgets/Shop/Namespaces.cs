namespace Utils { }
namespace Assets.Scripts.Utils { }
namespace Core { }
namespace Data { }
