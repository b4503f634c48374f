// Stand-in for DOTween (DG.Tweening): qSoundObject only declares a Tweener field.
namespace DG.Tweening
{
	public class Tweener { }
}
