// ゲーム本体の名前空間（型は残っていないが using されている）
namespace P31 { }
namespace P31RestKit.Repositorys { }
namespace DinosaurLib.ServerApi { }
namespace Dino.Tween { }
