// Client behaviour of the TabPanels control: one tab per item of TabPanelItemList; the panel
// of the visible item is shown, a click on a tab shows its panel and hides the others.
Type.registerNamespace('OpenPhotoAlbum.Controls');

OpenPhotoAlbum.Controls.TabPanels = function (element) {
    OpenPhotoAlbum.Controls.TabPanels.initializeBase(this, [element]);
    this._tabPanelItemList = null;
    this._tabs = [];
};

OpenPhotoAlbum.Controls.TabPanels.prototype = {
    initialize: function () {
        OpenPhotoAlbum.Controls.TabPanels.callBaseMethod(this, 'initialize');
        var items = Sys.Serialization.JavaScriptSerializer.deserialize(this._tabPanelItemList || '[]');
        var element = this.get_element();
        for (var i = 0; i < items.length; i++) {
            var tab = document.createElement('span');
            tab.className = 'tab';
            tab.appendChild(document.createTextNode(items[i].Name));
            $addHandler(tab, 'click', Function.createDelegate(this, this._select(items, i)));
            element.appendChild(tab);
            this._tabs.push(tab);
        }
        for (var j = 0; j < items.length; j++) {
            if (items[j].Visible) {
                this._show(items, j);
            }
        }
    },

    dispose: function () {
        for (var i = 0; i < this._tabs.length; i++) {
            $clearHandlers(this._tabs[i]);
        }
        OpenPhotoAlbum.Controls.TabPanels.callBaseMethod(this, 'dispose');
    },

    _select: function (items, index) {
        return function () { this._show(items, index); };
    },

    _show: function (items, index) {
        for (var i = 0; i < items.length; i++) {
            var panel = $get(items[i].PanelClientId);
            if (panel) {
                panel.style.display = i === index ? '' : 'none';
            }
            this._tabs[i].className = i === index ? 'tab selected' : 'tab';
        }
    },

    get_TabPanelItemList: function () { return this._tabPanelItemList; },
    set_TabPanelItemList: function (value) { this._tabPanelItemList = value; }
};

OpenPhotoAlbum.Controls.TabPanels.registerClass('OpenPhotoAlbum.Controls.TabPanels', Sys.UI.Control);

if (typeof (Sys) !== 'undefined') { Sys.Application.notifyScriptLoaded(); }
