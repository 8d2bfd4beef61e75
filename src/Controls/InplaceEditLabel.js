// Client behaviour of the InplaceEditLabel control: shows Text; a click (or IsEditing) opens a
// text box, or a text area when IsMultiLine, with Save and Cancel. Save keeps the new text and
// raises OnClientTextChanged; the handler reads get_Text() and get_ContextData1..3().
Type.registerNamespace('OpenPhotoAlbum.Controls');

OpenPhotoAlbum.Controls.InplaceEditLabel = function (element) {
    OpenPhotoAlbum.Controls.InplaceEditLabel.initializeBase(this, [element]);
    this._text = '';
    this._isEditing = false;
    this._isMultiLine = false;
    this._save = 'Save';
    this._cancel = 'Cancel';
    this._contextData1 = null;
    this._contextData2 = null;
    this._contextData3 = null;
    this._tooltipBehaviorId = null;
};

OpenPhotoAlbum.Controls.InplaceEditLabel.prototype = {
    initialize: function () {
        OpenPhotoAlbum.Controls.InplaceEditLabel.callBaseMethod(this, 'initialize');
        this._clickHandler = Function.createDelegate(this, this._edit);
        if (this._isEditing) {
            this._edit();
        } else {
            this._show();
        }
    },

    dispose: function () {
        $clearHandlers(this.get_element());
        OpenPhotoAlbum.Controls.InplaceEditLabel.callBaseMethod(this, 'dispose');
    },

    _show: function () {
        var element = this.get_element();
        $clearHandlers(element);
        element.innerHTML = '';
        element.appendChild(document.createTextNode(this._text || '\u2026'));
        element.style.cursor = 'pointer';
        $addHandler(element, 'click', this._clickHandler);
        this._isEditing = false;
    },

    _edit: function () {
        var element = this.get_element();
        $clearHandlers(element);
        element.innerHTML = '';
        element.style.cursor = '';
        var box = document.createElement(this._isMultiLine ? 'textarea' : 'input');
        box.value = this._text || '';
        if (this._isMultiLine) {
            box.rows = 4;
            box.cols = 40;
        }
        element.appendChild(box);
        element.appendChild(this._button(this._save, function () {
            this._text = box.value;
            this._show();
            var handler = this.get_events().getHandler('OnClientTextChanged');
            if (handler) {
                handler(this, Sys.EventArgs.Empty);
            }
        }));
        element.appendChild(this._button(this._cancel, this._show));
        var tooltip = this._tooltipBehaviorId ? $find(this._tooltipBehaviorId) : null;
        if (tooltip) {
            tooltip.hide();
        }
        this._isEditing = true;
        box.focus();
    },

    _button: function (text, action) {
        var button = document.createElement('input');
        button.type = 'button';
        button.value = text;
        $addHandler(button, 'click', function (e) { e.stopPropagation(); });
        $addHandler(button, 'click', Function.createDelegate(this, action));
        return button;
    },

    add_OnClientTextChanged: function (handler) { this.get_events().addHandler('OnClientTextChanged', handler); },
    remove_OnClientTextChanged: function (handler) { this.get_events().removeHandler('OnClientTextChanged', handler); },
    get_Text: function () { return this._text; },
    set_Text: function (value) { this._text = value; },
    get_IsEditing: function () { return this._isEditing; },
    set_IsEditing: function (value) { this._isEditing = value; },
    get_IsMultiLine: function () { return this._isMultiLine; },
    set_IsMultiLine: function (value) { this._isMultiLine = value; },
    get_Save: function () { return this._save; },
    set_Save: function (value) { this._save = value; },
    get_Cancel: function () { return this._cancel; },
    set_Cancel: function (value) { this._cancel = value; },
    get_ContextData1: function () { return this._contextData1; },
    set_ContextData1: function (value) { this._contextData1 = value; },
    get_ContextData2: function () { return this._contextData2; },
    set_ContextData2: function (value) { this._contextData2 = value; },
    get_ContextData3: function () { return this._contextData3; },
    set_ContextData3: function (value) { this._contextData3 = value; },
    get_TooltipBehaviorId: function () { return this._tooltipBehaviorId; },
    set_TooltipBehaviorId: function (value) { this._tooltipBehaviorId = value; }
};

OpenPhotoAlbum.Controls.InplaceEditLabel.registerClass('OpenPhotoAlbum.Controls.InplaceEditLabel', Sys.UI.Control);

if (typeof (Sys) !== 'undefined') { Sys.Application.notifyScriptLoaded(); }
