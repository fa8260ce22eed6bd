/*
 * Fills a category header's title and description labels. Subclasses extend UpdateView, and this
 * class does not use the presenter.
 */
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TICategoryDesc : MonoBehaviour
	{
		public UILabel titleLabel;
		public UILabel descLabel;

		public virtual void UpdateView(TLCategoryDesc data, TIBaseCategoryPresenter presenter)
		{
			titleLabel.text = data.title;
			descLabel.text = data.description;

		}
	}
}
