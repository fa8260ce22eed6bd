/*
 * Global category header that adds the category's icon to the base title and description.
 */
using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TIGlobalCategoryDesc : TICategoryDesc
	{
		public TITopIcons icons;

		public override void UpdateView(TLCategoryDesc data, TIBaseCategoryPresenter presenter)
		{
			base.UpdateView(data, presenter);
			icons.ShowIcon(data.icon);
		}
	}
}
