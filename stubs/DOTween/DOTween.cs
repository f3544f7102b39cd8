// Stand-in for DOTween (DG.Tweening): the game imports the namespace in eight files but starts no DOTween tween, so only the namespace stands.
namespace DG.Tweening
{
}
