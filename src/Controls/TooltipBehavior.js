// Client behaviour of the TooltipExtender: shows Text beside its target at Position (Top,
// Right, Bottom, Left) while the pointer is over the target, inside ParentElementId.
Type.registerNamespace('OpenPhotoAlbum.Controls');

OpenPhotoAlbum.Controls.TooltipBehavior = function (element) {
    OpenPhotoAlbum.Controls.TooltipBehavior.initializeBase(this, [element]);
    this._text = '';
    this._position = 2;
    this._parentElementId = null;
    this._tip = null;
};

OpenPhotoAlbum.Controls.TooltipBehavior.prototype = {
    initialize: function () {
        OpenPhotoAlbum.Controls.TooltipBehavior.callBaseMethod(this, 'initialize');
        $addHandlers(this.get_element(), { mouseover: this.show, mouseout: this.hide }, this);
    },

    dispose: function () {
        $clearHandlers(this.get_element());
        this.hide();
        OpenPhotoAlbum.Controls.TooltipBehavior.callBaseMethod(this, 'dispose');
    },

    show: function () {
        if (!this._tip) {
            this._tip = document.createElement('div');
            this._tip.className = 'tooltip';
            this._tip.style.position = 'absolute';
            this._tip.appendChild(document.createTextNode(this._text));
            var parent = (this._parentElementId && $get(this._parentElementId)) || document.body;
            parent.appendChild(this._tip);
        }
        var target = Sys.UI.DomElement.getBounds(this.get_element());
        var x = target.x, y = target.y;
        switch (this._position) {
            case 0: y -= this._tip.offsetHeight + 2; break;
            case 1: x += target.width + 4; break;
            case 3: x -= this._tip.offsetWidth + 4; break;
            default: y += target.height + 2; break;
        }
        Sys.UI.DomElement.setLocation(this._tip, x, y);
        this._tip.style.display = '';
    },

    hide: function () {
        if (this._tip) {
            this._tip.style.display = 'none';
        }
    },

    get_Text: function () { return this._text; },
    set_Text: function (value) { this._text = value; },
    get_Position: function () { return this._position; },
    set_Position: function (value) { this._position = value; },
    get_ParentElementId: function () { return this._parentElementId; },
    set_ParentElementId: function (value) { this._parentElementId = value; }
};

OpenPhotoAlbum.Controls.TooltipBehavior.registerClass('OpenPhotoAlbum.Controls.TooltipBehavior', Sys.UI.Behavior);

if (typeof (Sys) !== 'undefined') { Sys.Application.notifyScriptLoaded(); }
