using UnityEngine;

using Scene.History;

namespace FlirtCity.Navigation
{
    /// <summary>
    /// Implemented by scene controllers that the navigation stack pops;
    /// IPushableViewControllerProvider.GetTopScene returns one of them.
    /// </summary>
    public interface IPushableViewController
    {
        /// <summary>
        /// Срабатывает за некоторое время до того, как мы из стека навигации
        /// вытаскиваем текущий вьюконтролллер.
        /// </summary>
        void WillPopCurrensScene();
        
        /// <summary>
        /// Срабатывает, когда мы проверяем стек навигации перед вытаскиванием из него
        /// текущей сцены.</br>
        /// 
        /// Если вы хотите под ПКМ или Андроид кнопкой <b>НЕ</b> закрывать текущую сцену или окно,
        /// а сделать нечто специальное (в случае видов - хотите перейти на предыдущий вид),
        /// то это и есть самое правильное место для срабатывания вашей логики.
        /// 
        /// Если вы хотите переопределить стандартное поведение, то верните при этом ЛОЖЬ, иначе
        /// текущая сцена закроется, и при затем вернется истиной, воизбежание зацикливания.
        /// </summary>
        /// <returns>НЕ Возвращать истину, если перехватываете этот метод.</returns>
        bool ShouldPopCurrentScene();
        
        /// <summary>
        /// Paired with WillPopCurrensScene, on the other side of the pop.
        /// </summary>
        void DidPopCurrensScene();
    }
}
